/*
 * Chooses the stroke and fill brushes for a WPF Path from its drawing role, its hover, snap and
 * selection flags and its shape state. UpdatePathDrawBrush sets the stroke through
 * SelectStrokeBrush first. It then runs through override branches that each return early. Only
 * rectangle-geometry paths that get past every branch receive a fill from SelectFillBrush.
 */
#region

using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

#endregion

namespace fenvovo
{
    internal class JgBrushMng
    {
        #region ブラシ選択

        /// <summary>
        /// A null path is ignored. The stroke is set before any other check, so the branches below
        /// either keep it or replace it.
        /// </summary>
        public static void UpdatePathDrawBrush(Path path, DrawPointType drawPointType
                                               , bool isSnapOver
                                               , bool isMouseOver, bool isSelected, ShapeStatus state, 
            
                                               bool isEnableExecimg = false,// 実行中描画
                                               bool isToolOffset = false // 工具オフセット
            )
        {
            if (path == null)
            {
                return;
            }

            // ストローク
            SelectStrokeBrush(path, isSnapOver, isMouseOver, isSelected,state);

            // スナップマウスオーバー
            if (isSnapOver)
            {
                // A snap-hover path gets a red fill and a red stroke, and no other rule is
                // applied.
                path.Fill = Brushes.Red;

                return;
            }



            // 工具
            if (isEnableExecimg)
            {
                // ストロークブラシ
                var sb = new SolidColorBrush(Colors.LightBlue);
                // A new half-transparent brush is made on each call. It replaces the stroke chosen
                // above, and the fill is left as it was.
                sb.Opacity = 0.5;

                path.Stroke = sb;

                return;
            }

            // 工具オフセット
            if (isToolOffset)
            {
                // 破線
                var da = new System.Windows.Media.DoubleCollection();
                // In WPF, dash lengths are multiples of StrokeThickness, so a single entry of 1
                // gives dashes and gaps each one thickness long.
                da.Add(1);
                path.StrokeDashArray = da;

                // 補正値
                var offset = 5;
                path.StrokeDashOffset = offset;


                path.Stroke = Brushes.BlueViolet;

                return;
            }


            // ジョイント描画でない時は終わり
            if (!(path.Data is RectangleGeometry))
            {
                // Any path whose geometry is not a RectangleGeometry keeps its current fill
                // unchanged.
                return;
            }


            // 補助
            if (state == ShapeStatus.support)
            {
                // With the support state, the fill is white whatever drawPointType is.
                path.Fill = Brushes.White;

                return;
            }

            // なし
            if (drawPointType == DrawPointType.unknown)
            {
                // With unknown, the existing fill is kept rather than cleared. SelectFillBrush
                // would instead set it to null.
                return;
            }

            // 塗りブラシ
            SelectFillBrush(path, drawPointType);
        }


        /// <summary>
        /// Picks one stroke by priority: edit state, then snap, then mouse-over, then selected,
        /// then three exact state combinations, and black otherwise. Each match returns at once, so
        /// for example a selected path under the mouse gets LightGreen.
        /// </summary>
        public static void SelectStrokeBrush(Path path, bool isSnapOver, bool isMouseOver, bool isSelected,ShapeStatus state)
        {
            #region 移動線

            // The test is an exact equality, so a state that carries other flags together with
            // edit falls through to the later checks.
            if (state == ShapeStatus.edit)
            {
                path.Stroke = Brushes.BlueViolet;

                return;
            }

            #endregion

            // スナップ
            if (isSnapOver)
            {
                path.Stroke = Brushes.Red;

                return;
            }


            // マウスオーバー
            if (isMouseOver)
            {
                path.Stroke = Brushes.LightGreen;

                return;
            }

            // 選択
            if (isSelected)
            {
                path.Stroke = Brushes.LimeGreen;

                return;
            }


            // 予備
            switch (state)
            {
                // Each case value is a combination of two flags. A state matches only when it
                // equals that combined value exactly.
                case (ShapeStatus.support | ShapeStatus.connect):
                    {
                        path.Stroke = Brushes.DarkGoldenrod;

                        return;
                    }

                case (ShapeStatus.reserved | ShapeStatus.entrySupport):
                    {
                        path.Stroke = Brushes.Red;

                        return;
                    }

                case (ShapeStatus.reserved | ShapeStatus.start):
                    {
                        path.Stroke = Brushes.Blue;

                        return;
                    }
            }

            // なし
            path.Stroke = Brushes.Black;
        }


        /// <summary>
        /// 塗りブラシの選択
        /// </summary>
        public static void SelectFillBrush(Path path, DrawPointType drawPointType)
        {
            // 塗り色選択
            switch (drawPointType)
            {
                // Maps each drawPointType to a fixed fill colour.
                case (DrawPointType.jcsCpS):
                    path.Fill = Brushes.LightBlue;
                    break;

                case (DrawPointType.jcsCpP):
                    path.Fill = Brushes.LimeGreen;
                    break;

                case (DrawPointType.jcsCpSP):
                    path.Fill = Brushes.Orange;
                    break;

                case (DrawPointType.jcsCpE):
                    path.Fill = Brushes.PaleVioletRed;
                    break;

                case (DrawPointType.jcsArc):
                    path.Fill = Brushes.Yellow;
                    break;

                case (DrawPointType.jcsPtp):
                    path.Fill = Brushes.DarkViolet;
                    break;

                case DrawPointType.ellipseEnd:
                    path.Fill = Brushes.White;
                    break;

                case DrawPointType.special:
                    path.Fill = Brushes.DarkGray;
                    break;

                case DrawPointType.center:
                    path.Fill = Brushes.WhiteSmoke;
                    // This sets the opacity of the whole Path, not just the fill. No other case
                    // changes Opacity.
                    path.Opacity = 0.5;

                    break;

                default:
                    // Any type not listed leaves the shape with no fill brush.
                    path.Fill = null;

                    break;
            }
        }

        #endregion
    }
}
