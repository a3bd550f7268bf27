/*
 * Converts an (x, y) pair between coordinate systems using settings stored by SetConvertInfo;
 * until it is called, the defaults leave values unchanged except for the axis swap rule.
 * ConvertValuesByJgPoint runs a JgPoint's coordinates through ConvertValues and writes them back.
 * The steps run in a fixed order: swap, sign flips, inch-to-mm conversion, scale and rotation
 * about the center, then offset.
 */
using System.Windows;
using System.Windows.Media;

namespace fenvovo
{
    class PointConverter
    {
        protected bool isRevHorizontal;
        protected bool isRevVertical;
        protected double offsetX;
        protected double offsetY;
        protected double centerX;
        protected double centerY;
        protected double angle;
        protected double scale = 1;
        protected bool isConvertToMM;
        protected bool isExchangeXY;

        public void SetConvertInfo(
            bool isXRev, bool isYRev, double offsetx, double offsety,
            double rotateCenterX, double rotateCenterY, double rotateAngle, double convertScale, bool isInch, bool isExchangeXY
            )
        {
            this.isRevHorizontal = isXRev;
            this.isRevVertical = isYRev;
            this.offsetX = offsetx;
            this.offsetY = offsety;
            this.centerX = rotateCenterX;
            this.centerY = rotateCenterY;
            this.angle = rotateAngle;
            this.scale = convertScale;
            // When true, both coordinates are multiplied by 25.4, so 2 becomes 50.8.
            isConvertToMM = isInch;
            this.isExchangeXY = isExchangeXY;
        }

        /// <summary>
        /// JgPointの座標変換情報コンバート処理
        /// </summary>
        protected void ConvertValuesByJgPoint(JgPoint point)
        {
            double x = point.X;
            double y = point.Y;
            ConvertValues(ref x, ref y);
            point.X = x;
            point.Y = y;

        }

        protected void ConvertValues(ref double x, ref double y)
        {
            //戻り値は、垂直水平反転／回転移動／平行移動　処理をした座標値。
            if (ProjectMng.IsAxisHorizontalX == false && this.isExchangeXY == false
             || ProjectMng.IsAxisHorizontalX == true && this.isExchangeXY == true
                )
            {
                //x,yを入れ替える場合
                double t = x;
                // The swap happens when ProjectMng.IsAxisHorizontalX equals isExchangeXY, so
                // isExchangeXY reverses the project's default choice.
                x = y;
                y = t;
            }
            // The flips act on the values after any swap; isRevHorizontal negates y and
            // isRevVertical negates x.
            if (isRevHorizontal)
            {
                y *= -1;
            }
            if (isRevVertical)
            {
                x *= -1;
            }
            if (isConvertToMM)
            {
                x *= 25.4;
                y *= 25.4;
            }
            if (angle != 0 || scale != 1)
            {
                //origin回転
                Matrix matrix = new Matrix();
                // Scaling is applied before rotation, both about the same center, with the angle
                // in degrees: with center (0,0), scale 2 and angle 90, the point (1,0) becomes
                // (2,0) and then (0,2).
                matrix.ScaleAt(scale, scale, centerX, centerY);
                matrix.RotateAt(angle, centerX, centerY);

                Point point = new Point(x, y);
                Point rotePoint = matrix.Transform(point);
                x = rotePoint.X;
                y = rotePoint.Y;
            }
            // The offset is added last, in millimetres if conversion is on, and is neither scaled
            // nor rotated.
            x += offsetX;
            y += offsetY;
        }
    }
}
