/*
 * Models a straight track between two points for building custom trajectories. SetLinePosition
 * stores both ends and caches the slope and the direction class of the end-minus-start offset.
 * GetDegrees, IsPointOnLine and IsEqalusEndPoint only read that cached state. SetLinePosition must
 * have returned true first; otherwise those methods work on default zero points.
 */
using System;
using System.Windows;

namespace fenvovo
{
    /// <summary>
    /// 等加速直線運動の独自軌道情報を表すClass（独自軌跡生成のために配置）
    /// </summary>
    class OriginalLine
    {
        private Point m_startPoint;//始点
        private Point m_endPoint;//終点

        private Double m_slope;//直線軌道の傾斜
        /// <summary>
        /// Direction class of end minus start. IsPointOnLine compares it by exact equality, so a
        /// point qualifies only when its offset from the start falls in the same class.
        /// </summary>
        private PointPosition m_pp;
        //直線始点終点を登録し、傾斜を算出する
        public Boolean SetLinePosition(Point start, Point end)
        {
            // Coincident points are rejected before any field changes, so a failed call keeps the
            // previous line intact.
            if (start.Equals(end))
            {
                return false;
            }
            this.m_startPoint = new Point(start.X, start.Y);
            this.m_endPoint = new Point(end.X, end.Y);

            this.m_slope = OriginalParts.GetSlopeOfTwoPoints(this.m_startPoint, this.m_endPoint);
            this.m_pp = OriginalParts.GetPointPosision(new Point(this.m_endPoint.X - this.m_startPoint.X, this.m_endPoint.Y - this.m_startPoint.Y));
            return true;

        }
        //フリック方向を算出
        public Double GetDegrees()
        {
            Double radian = OriginalParts.ConvertSlope2Radian(this.m_slope);
            Double degrees = OriginalParts.ConvertRadian2Degrees(radian);
            // Shifts the slope-derived angle by direction class. Left, Top|Left and Left|Bottom
            // add 180, Bottom and Right|Bottom add 360, and every other class keeps the angle as
            // computed.
            switch (this.m_pp)
            {
                case PointPosition.Left:
                case (PointPosition.Top | PointPosition.Left):
                case (PointPosition.Left | PointPosition.Bottom):
                    degrees += 180;
                    break;
                case PointPosition.Bottom:
                case (PointPosition.Right | PointPosition.Bottom):
                    degrees += 360;
                    break;
            }
            return degrees;
        }
        //与えられた座標が、与えられた直線状にあるかどうかを判定する（軌道の可視化）
        internal Boolean IsPointOnLine(Point contactPoint)
        {
            Double x1 = this.m_startPoint.X;
            Double y1 = this.m_startPoint.Y;
            Double x2 = this.m_endPoint.X;
            Double y2 = this.m_endPoint.Y;
            Double x3 = contactPoint.X;
            Double y3 = contactPoint.Y;


            Double allLen = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            Double targetLen = Math.Sqrt((x3 - x1) * (x3 - x1) + (y3 - y1) * (y3 - y1));

            // Rejects points farther from the start than the end is, with DECIMALS of slack. For
            // start (0,0) and end (3,4), allLen is 5; the point (6,8) gives targetLen 10, and 5 -
            // 10 = -5 fails.
            if (allLen - targetLen < -OriginalParts.DECIMALS)
            {
                return false;//対象の長さが、全体の長さを超えていたら範囲外なので直線の範囲外
            }

            PointPosition targetPointPos = OriginalParts.GetPointPosision(new Point(contactPoint.X - this.m_startPoint.X, contactPoint.Y - this.m_startPoint.Y));
            if (targetPointPos != this.m_pp)
            {
                return false;//象限が違う場合は直線上にない
            }
            // A pure axis class passes on the class match alone. Only the combined classes must
            // also match the stored slope within the rounding tolerance.
            switch (targetPointPos)
            {
                case PointPosition.Top:
                case PointPosition.Left:
                case PointPosition.Right:
                case PointPosition.Bottom:
                    break;
                default:
                    //targetと傾きを比較。targetが誤差を超えて違う場合はfalse
                    Double targetSlope = OriginalParts.GetSlopeOfTwoPoints(this.m_startPoint, contactPoint);
                    if (!OriginalParts.IsEqauleDoubleRound(targetSlope, this.m_slope))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }
        //指定のPointが終点の場合にTrue
        public Boolean IsEqalusEndPoint(Point endPoint)
        {
            if (OriginalParts.IsEqauleDoubleRound(this.m_endPoint.X, endPoint.X) && OriginalParts.IsEqauleDoubleRound(this.m_endPoint.Y, endPoint.Y))
            {
                return true;
            }
            return false;
        }


    }
}
