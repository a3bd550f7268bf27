/*
 * Keeps a fixed pool of blue WPF lines on a canvas and moves them into place as grid lines
 * whenever the view offset, the origin or the show flag changes. The constructor builds two pools,
 * sized from JgScale.MaxScaleNum, adds every line to the canvas and records the primary screen
 * size. ShowGrid and UpdateGridPos both end in UpdateGrid. UpdateGrid runs UpdateGridSub twice:
 * once for the lines placed along the canvas width and once for the lines placed along its height.
 * UpdateGridPos stores the offsets and origin in fields, and later ShowGrid calls reuse them.
 * Lines are never added or removed after construction; any line not needed is hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows; //Windowクラス
using System.Windows.Controls; //ユーザーコントロールクラス
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Ink;
using WinForms = System.Windows.Forms;

namespace fenvovo
{
    class GridMng
    {
        /// <summary>
        /// Target canvas; every pooled line is a child of it, and its ActualWidth and ActualHeight
        /// bound which grid positions are shown.
        /// </summary>
        private Canvas m_canvas = null;
        /// <summary>
        /// Lines positioned by x (UpdateGridSub gives them X1 == X2, so they run vertically); the
        /// count is fixed when the object is built.
        /// </summary>
        private List<Line> m_LineAryX = new List<Line>();
        /// <summary>
        /// Lines positioned by y (Y1 == Y2, so they run horizontally), likewise fixed in count.
        /// </summary>
        private List<Line> m_LineAryY = new List<Line>();

        //原点要素
        private int m_offset_x;
        /// <summary>
        /// A negative offset means the visible area begins at minus that value on the canvas; grid
        /// lines before that point are skipped and line ends are clamped to it.
        /// </summary>
        private int m_offset_y;
        //用紙左上点(canvas右下側)
        private int m_origin_x;
        /// <summary>
        /// Canvas pixel where a grid line is anchored; grid positions are spaced from it in both
        /// directions, and a line landing exactly on it is drawn thicker.
        /// </summary>
        private int m_origin_y;

        //ディスプレイサイズ
        private double displayWidth;
        /// <summary>
        /// Primary screen size in pixels, used to cap each grid line at one screen length measured
        /// from the visible start.
        /// </summary>
        private double displayHeight;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="x_canvas"></param>
        public GridMng(Canvas x_canvas)
        {
            // Must be set before CreateGrid, which adds the lines to this canvas.
            this.m_canvas = x_canvas;
            //キャンバス上にグリッド生成
            CreateGrid();

            // Windowsディスプレイ情報取得
            System.Drawing.Rectangle displayRect = WinForms.Screen.PrimaryScreen.Bounds;

            // ディスプレイサイズ
            displayWidth = displayRect.Width;
            // Taken once here, so later screen changes are not reflected.
            displayHeight = displayRect.Height;
        }

        /// <summary>
        /// Reuses the offsets and origin from the last UpdateGridPos; before any such call all four
        /// are zero.
        /// </summary>
        public void ShowGrid(bool isShow)
        {
            UpdateGrid(isShow);
        }

        /// <summary>
        /// Stores the new position values first so that UpdateGrid and any later ShowGrid calls use
        /// them.
        /// </summary>
        public void UpdateGridPos(int offsetX, int offsetY, int originX, int originY,bool isShow)
        {
            m_offset_x = offsetX;
            m_offset_y = offsetY;
            m_origin_x = originX;
            m_origin_y = originY;

            UpdateGrid(isShow);
        }

        /// <summary>
        /// グリッド生成
        /// </summary>
        private void CreateGrid()
        {
            try
            {

                //x軸(横)、y軸(縦)のグリッドを定義
                {
                    // One line more than the MaxScaleNum count, e.g. nX = 10 gives 11 lines; this
                    // is the most lines either axis can show at once.
                    int lineCount_X = JgScale.MaxScaleNum.nX + 1;
                    int lineCount_Y = JgScale.MaxScaleNum.nY + 1;

                    //キャンバスの初期化開始
                    m_canvas.BeginInit();

                    //横線(X)
                    Line myLine_X;
                    for (int i = 0; i < lineCount_X; i++)
                    {
                        //描画用の線を生成し、キャンバスに追加
                        myLine_X = new System.Windows.Shapes.Line();
                        myLine_X.Stroke = System.Windows.Media.Brushes.Blue;
                        myLine_X.StrokeThickness = 0.1; //描画する線の太さ
                        // Every line starts collapsed at (0,0) and is given real coordinates only
                        // by UpdateGridSub.
                        myLine_X.X1 = myLine_X.Y1 = 0; //始点
                        myLine_X.X2 = myLine_X.Y2 = 0; //終点
                        m_canvas.Children.Add(myLine_X);

                        //指定格納
                        m_LineAryX.Add(myLine_X);
                    }

                    //縦線(Y)
                    Line myLine_Y;
                    for (int i = 0; i < lineCount_Y; i++)
                    {
                        //描画用の線を生成し、キャンバスに追加
                        myLine_Y = new System.Windows.Shapes.Line();
                        myLine_Y.Stroke = System.Windows.Media.Brushes.Blue;
                        myLine_Y.StrokeThickness = 0.1; //描画する線の太さ
                        myLine_Y.X1 = myLine_Y.Y1 = 0; //始点
                        myLine_Y.X2 = myLine_Y.Y2 = 0; //終点
                        m_canvas.Children.Add(myLine_Y);

                        //指定格納
                        m_LineAryY.Add(myLine_Y);
                    }

                    //キャンバスの初期化終了
                    m_canvas.EndInit();
                }
            }
            catch (Exception ex)
            {
                // The message goes to the console and the exception is passed on, so a failure
                // here also fails the constructor.
                Console.Write(ex.Message);

                throw ex;
            }
        }

        /// <summary>
        /// ActualWidth and ActualHeight are read on every call, so the grid follows a resized
        /// canvas only when this runs again.
        /// </summary>
        private void UpdateGrid(bool isShow) 
        {
            //X
            UpdateGridSub(m_LineAryX, m_offset_x, m_origin_x, m_offset_y, m_canvas.ActualWidth, false,isShow); //Width
            //Y
            UpdateGridSub(m_LineAryY, m_offset_y, m_origin_y, m_offset_x, m_canvas.ActualHeight,true, isShow); //Height
        }

        /// <summary>
        /// First decides whether a grid can be drawn at this scale. It then finds the spacing in
        /// pixels and the first grid position at or after the origin phase. Next it skips positions
        /// before the visible start. Finally it places the pooled lines one after another, hiding
        /// any that fall outside [0, canvasActualSize].
        /// </summary>
        private void UpdateGridSub(List<Line> lineList, int offsetVal, int originVal, int otherOffsetVal, double canvasActualSize, bool isY, bool isShow)
        {
            int targetPosition, targetPosEnd;
            decimal targetPosStart, startPos;
            //グリッド表示幅(実数値)
            double gridInterval = ProjectMng.GridInterval;
            //現在倍率での、1メモリ当たりの幅(mm)
            double scaleCellSizeMM = JgScale.PixelToMmNoScale(JgScale.PitchPixel);

            //メモリのピクセルがグリッドの設定値範囲外の時
            if (scaleCellSizeMM > gridInterval)
            {
                ProjectMng.IsAbleToShowGrid = false; 
                // 一番小さいグリッド要素は描画しない
                JgScale.SetActualGridIntervalMm(gridInterval);
                foreach (Line line in lineList)
                {
                    //直接描画しない
                    line.Visibility = Visibility.Hidden;
                }
                return;
            }
            else //通常 
            {
                ProjectMng.IsAbleToShowGrid = true;
                JgScale.SetActualGridIntervalMm(gridInterval);

                // Hiding on request still records the interval and the flag above, so the state
                // stays current even while the grid is off.
                if (!isShow)
                {
                    foreach (Line line in lineList)
                    {
                        //直接描画しない
                        line.Visibility = Visibility.Hidden;
                    }
                    return;
                }

                //現在倍率での、1ピクセルあたりの実数値(用紙サイズでの幅)
                decimal scaleCellSize_pixel = (decimal)JgScale.PitchPixel * (decimal)JgScale.GetCurrentScaleData().scaleG * (decimal)gridInterval;

                //グリッドの始点側データ初期化
                decimal modPixel = 0;
                startPos = 0;
                targetPosStart = 0;

                //グリッドの始点を検索
                //+側
                if (originVal > 0)
                {
                    decimal i = 0;
                    while (true)
                    {
                        modPixel = (decimal)i * scaleCellSize_pixel;
                        if (modPixel > originVal)
                        {
                            break;
                        }

                        targetPosStart = modPixel;
                        ++i;
                    }
                }
                else
                {
                    decimal i = 0;
                    while (true)
                    {
                        modPixel = (decimal)i * scaleCellSize_pixel;
                        if (modPixel < originVal)
                        {
                            break;
                        }
                        targetPosStart = modPixel;
                        --i;
                    }
                }
                //オフセット分始点格納(0なら、始点位置)
                startPos = (decimal)originVal - targetPosStart;

                //描画待機のライン配列０で初期化
                targetPosition = 0;

                //始点調整が必要な場合
                if (offsetVal < 0) //0以上なら、始点調整不要
                {
                    //マイナスの時のみ
                    //このままではi=0から始点なので、始点を調整する
                    while (true)
                    {
                        // オフセット　＼ 　始点位置以下なら、始点が最初
                        if ((decimal)(offsetVal * -1) <= ((decimal)targetPosition * scaleCellSize_pixel + startPos))
                        {
                            //i = 0のまま、ここまで来たら抜ける
                            break;
                        }
                        //未満なら始点を更新
                        ++targetPosition;
                    }
                }

                //絶対座標計算あり(今の倍率で表示させるグリッドの位置をを切実値で決定)
                //指定色のライン配列に処理
                foreach (Line line in lineList)
                {
                    //グリッドの位置ピクセル(倍率、原点を勘案してキャンバスに掛かる位置,
                    targetPosEnd = (int)((decimal)targetPosition * scaleCellSize_pixel + startPos);

                    //グリッドの位置が、キャンバスの範囲外の場合
                    if (targetPosEnd > canvasActualSize || targetPosEnd < 0)
                    {
                        //何もしない
                        line.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        line.Visibility = Visibility.Visible;

                        //線実数値配置
                        //X
                        if (!isY)
                        {
                            line.X1 = targetPosEnd;
                            // The line starts at the visible top (minus the other axis offset,
                            // never below 0) and is clipped to the canvas height.
                            line.Y1 = ((0 >(otherOffsetVal * -1)) ? 0 : (otherOffsetVal * -1));
                            line.X2 = targetPosEnd;
                            line.Y2 = line.Y1 + displayHeight < m_canvas.ActualHeight ? line.Y1 + displayHeight : m_canvas.ActualHeight;
                        }
                        //Y
                        else
                        {
                            // In this pass m_offset_x is the same value UpdateGrid passed as
                            // otherOffsetVal.
                            line.X1 = ((0 > (m_offset_x * -1)) ? 0 : (m_offset_x * -1));
                            line.Y1 = targetPosEnd;
                            line.X2 = line.X1 + displayWidth < m_canvas.ActualWidth ? line.X1 + displayWidth : m_canvas.ActualWidth;
                            line.Y2 = targetPosEnd;
                        }

                        //原点ラインの場合
                        if (targetPosEnd == originVal)
                        {
                            //ラインの太さを指定
                            line.StrokeThickness = 0.4;
                        }
                        else
                        {
                            //ラインの太さを指定
                            line.StrokeThickness = 0.1;
                        }
                    }
                    // Advanced for hidden lines too, so pool entries map to consecutive grid
                    // positions.
                    ++targetPosition;
                }
            }
        }
    }
}
