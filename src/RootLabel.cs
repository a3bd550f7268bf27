/*
 * Draws a 40 by 40 pixel axis indicator into a bitmap and shows it in a given Image. The
 * constructor binds the bitmap to the Image and draws once. UpdateRootLabel redraws from the
 * current ProjectMng axis settings, so it must be called after those settings change. Each drawing
 * opens the shared DrawingVisual, paints a grey triangle, the two axis lines and their letters,
 * closes the context and renders the visual into the cleared bitmap.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace fenvovo
{
    // Small label that shows the orientation of the X and Y axes
    internal class RootLabel
    {
        private Image drawImage;
        private RenderTargetBitmap bitmap;
        private DrawingContext drawContext;
        private DrawingVisual drawVisual = new DrawingVisual();
        private Pen penLine = new Pen(Brushes.DarkBlue, 0.5);
        private Brush brushFont = Brushes.DarkBlue;
        private Brush brushTri = Brushes.LightGray;

        public RootLabel(Image x_image)
        {
            drawImage = x_image;
            bitmap = new RenderTargetBitmap(40, 40, 96.0, 96.0, PixelFormats.Default);
            drawImage.Width = 40.0;
            drawImage.Height = 40.0;
            drawImage.Source = bitmap;
            DrawRootLabel();
        }

        public void UpdateRootLabel()
        {
            DrawRootLabel();
        }

        private void DrawRootLabel()
        {
            drawContext = drawVisual.RenderOpen();
            // The bitmap is cleared first because Render draws on top of the pixels already there.
            bitmap.Clear();

            // 軸の向きに合わせて表示する文字を決める
            string axisText1 = "Y";
            string axisText2 = "X";
            if (ProjectMng.IsAxisHorizontalX)
            {
                axisText1 = "X";
                axisText2 = "Y";
            }

            // By default both lines sit 10 px from the top and left edges; a reversed axis moves
            // its line to 30 px near the opposite edge and moves the matching letter across.
            int lineY = 10;
            int lineX = 10;
            int text1X = 28;
            int text1Y = 12;
            int text2X = 16;
            int text2Y = 24;
            if (ProjectMng.IsNeedReverseHorizontal)
            {
                lineX = 30;
                text1X = 4;
            }
            if (ProjectMng.IsNeedReverseVertical)
            {
                lineY = 30;
                text2Y = 2;
            }

            // 背景の三角形
            StreamGeometry triangle = new StreamGeometry();
            triangle.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext ctx = triangle.Open())
            {
                ctx.BeginFigure(new Point(0.0, 0.0), true, true);
                ctx.LineTo(new Point(0.0, 40.0), true, false);
                // The third corner follows the reversal: with exactly one axis reversed it is the
                // top-right (40,0), otherwise the bottom-right (40,40), so reversing both gives
                // the same shape as reversing none.
                if (ProjectMng.IsNeedReverseHorizontal ^ ProjectMng.IsNeedReverseVertical)
                {
                    ctx.LineTo(new Point(40.0, 0.0), true, false);
                }
                else
                {
                    ctx.LineTo(new Point(40.0, 40.0), true, false);
                }
            }
            triangle.Freeze();

            drawContext.DrawGeometry(brushTri, null, triangle);
            drawContext.DrawLine(penLine, new Point(0.0, lineY), new Point(40.0, lineY));
            drawContext.DrawLine(penLine, new Point(lineX, 0.0), new Point(lineX, 40.0));
            drawContext.DrawText(new FormattedText(axisText1, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 14.0, brushFont), new Point(text1X, text1Y));
            drawContext.DrawText(new FormattedText(axisText2, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 14.0, brushFont), new Point(text2X, text2Y));
            // The context must be closed before Render, because the visual's content is committed
            // only on Close.
            drawContext.Close();

            bitmap.Render(drawVisual);
        }
    }
}
