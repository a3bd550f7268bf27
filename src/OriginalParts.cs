/*
 * Holds 2D geometry helpers used for angle and length calculations: rotating points, slopes,
 * angles between lines and triangle side lengths. It also has radian/degree conversion and a
 * tolerance-based comparison. GetPointPosision and IsEqauleDoubleRound share the public static
 * DECIMALS tolerance. VertexInfo pairs a point with an angle.
 */
#region

using System;
using System.Windows;

#endregion

namespace fenvovo
{
    internal class OriginalParts
    {
        #region 計算

        /// <summary>
        /// 任意の角度に移動させたときの座標を求める
        /// </summary>
        public static Point GetMovePoint(Point b, double radian)
        {
            //位置
            var x = b.X*Math.Cos(radian) - b.Y*Math.Sin(radian);
            // This rotates b about the origin by radian, counter-clockwise with Y up. For example,
            // (1,0) at π/2 gives about (0,1).
            var y = b.X*Math.Sin(radian) + b.Y*Math.Cos(radian);

            return new Point(x, y);
        }


        /// <summary>
        /// ２点間の直線の傾きを求める
        /// </summary>
        public static double GetSlopeOfTwoPoints(Point a, Point b)
        {
            //傾きを求める
            var slope = (b.Y - a.Y)/(b.X - a.X);

            return slope;
        }


        /// <summary>
        /// 3点から2直線の間の角度を求める
        /// </summary>
        public static double GetRadianOfThreePoints(Point a, Point b, Point c)
        {
            Point baVector;
            Point bcVector;
            var cosTh = 0.0;
            double kaku;

            baVector = new Point(a.X - b.X, a.Y - b.Y);
            bcVector = new Point(c.X - b.X, c.Y - b.Y);
            // The dot product divided by the product of the vector lengths gives the cosine of the
            // angle at b. The result therefore lies between 0 and π.
            cosTh = (baVector.X*bcVector.X + baVector.Y*bcVector.Y)/
                    (Math.Sqrt(baVector.X*baVector.X + baVector.Y*baVector.Y)*
                     Math.Sqrt(bcVector.X*bcVector.X + bcVector.Y*bcVector.Y));
            // Rounding can push cosTh just past 1 or -1, so it is kept within that range before Acos.
            kaku = Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosTh)));

            return kaku;
        }

        /// <summary>
        /// 高さから斜辺を求める
        /// </summary>
        public static double GetLengthOfObliqueSide(double radian, double length)
        {
            double b;

            // This treats length as the side opposite the angle. For example, π/6 with length 1
            // gives 1/0.5 = 2.
            b = length/Math.Sin(radian);

            return b;
        }

        /// <summary>
        /// 高さから底辺を求める
        /// </summary>
        public static double GetLengthOfBase(double radian, double length)
        {
            var asHypotenuse = length/Math.Sin(radian)*(length/Math.Sin(radian));
            var asBase = length*length;

            // This is Pythagoras with the hypotenuse from GetLengthOfObliqueSide. For example, π/6
            // with length 1 gives √(4−1) ≈ 1.732.
            var b = Math.Sqrt(asHypotenuse - asBase);

            return b;
        }

        public static double ConvertSlope2Radian(double slope)
        {
            // Atan returns values only in (−π/2, π/2), so the direction of a line is lost.
            return Math.Atan(slope);
        }

        public static double ConvertRadian2Degrees(double radian)
        {
            return radian*(180.0/Math.PI);
        }

        public static double ConvertDegrees2Radian(double degrees)
        {
            return degrees/(180.0/Math.PI);
        }

        /// <summary>
        /// ポイントの位置を取得する
        /// </summary>
        public static PointPosition GetPointPosision(Point point)
        {
            PointPosition position = PointPosition.Center;

            // 画面中央から誤差範囲内のときの調整
            if (Math.Abs(double.Epsilon - point.X) < DECIMALS)
            {
                // In effect, any coordinate within DECIMALS of zero is set to 0, so it adds no
                // side flag. For example, (0.00005, −2) gains only Bottom. Point is a struct, so
                // the caller's value is not changed.
                point.X = 0;
            }

            if (Math.Abs(double.Epsilon - point.Y) < DECIMALS)
            {
                point.Y = 0;
            }

            // 右
            if (0 < point.X)
            {
                position |= PointPosition.Right;
            }
            // 左
            else if (point.X < 0)
            {
                position |= PointPosition.Left;
            }

            // 上
            if (0 < point.Y)
            {
                position |= PointPosition.Top;
            }
            // 下
            else if (point.Y < 0)
            {
                position |= PointPosition.Bottom;
            }


            return position;
        }

        public static bool IsEqauleDoubleRound(double a, double b)
        {
            // A difference exactly equal to DECIMALS still counts as equal.
            if (DECIMALS < Math.Abs(a - b))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region

        //小数誤差。比較はこの数値以下を等しい値とする

        public static double DECIMALS = 0.0001;

        #endregion
    }

    #region ベクトル情報

    /// <summary>
    /// 座標情報とベクトル情報
    /// </summary>
    internal class VertexInfo
    {
        public VertexInfo()
        {
        }

        //座標情報
        public Point pt;

        //角度
        public double arc;
    }

    #endregion
}
