/*
 * Models the angle at a corner point between two rays and computes a circle of given radius
 * inscribed in it: its tangent point on a ray, its centre, and its point nearest the corner. The
 * constructor fixes the corner. SetEndPoint must then succeed, setting m_radian and the two lines
 * that every other method reads. The trigonometry and rotations come from OriginalParts helpers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace fenvovo
{
    // オリジナル角度情報クラス
    public class OriginalAngle
    {
        // 2直線からなる角度に含まれる直線２本と角の頂点座標を持っておく
        private Point m_cornerPoint;
        /// <summary>
        /// SetEndPoint chooses the base line so that adding half the angle to its direction gives
        /// the bisector.
        /// </summary>
        private OriginalLine m_baseLine;
        private OriginalLine m_otherLine;
        private double m_radian;

        // コンストラクタ
        public OriginalAngle(Point cornerPoint)
        {
            // 座標の取り扱いのミス防止のため値を複製しておく
            m_cornerPoint = new Point(cornerPoint.X, cornerPoint.Y);
        }

        /// <summary>
        /// Returns ZeroAngle or StraightAngle when the degrees are exactly 0 or 180. Those early
        /// returns, and the overlap returns, happen before the lines are assigned.
        /// </summary>
        public EnumAngleStatus SetEndPoint(Point a, Point b)
        {
            // 角度(ラジアン)を決める
            m_radian = OriginalParts.GetRadianOfThreePoints(a, m_cornerPoint, b);
            if (this.getDegrees() == 0.0)
            {
                return EnumAngleStatus.ZeroAngle;
            }
            else if (getDegrees() == 180.0)
            {
                return EnumAngleStatus.StraightAngle;
            }

            // 角度(線分)を決める
            OriginalLine lineA = new OriginalLine();
            bool bLineA = lineA.SetLinePosition(m_cornerPoint, a);
            if (bLineA == false)
            {
                return EnumAngleStatus.OverlapPointA;
            }

            OriginalLine lineB = new OriginalLine();
            bool bLineB = lineB.SetLinePosition(m_cornerPoint, b);
            if (bLineB == false)
            {
                return EnumAngleStatus.OverlapPointB;
            }

            // 内外を角度で判定する（１８０°未満であれば反転）
            m_baseLine = lineA;
            m_otherLine = lineB;

            // The difference is wrapped into 0..360. For example, A at 90 and B at 30 gives 60,
            // which is below 180, so B is the base and the bisector is at 30 + 30 = 60. A at 30
            // and B at 90 gives -60 + 360 = 300, so A stays the base and the bisector is again at
            // 60.
            double deltaDegrees = lineA.GetDegrees() - lineB.GetDegrees();
            if (deltaDegrees < 0.0)
            {
                deltaDegrees += 360;
            }

            if (deltaDegrees < 180.0)
            {
                m_baseLine = lineB;
                m_otherLine = lineA;
            }

            return EnumAngleStatus.Normal;
        }

        /// <summary>
        /// The tangent distance from the corner comes from half the angle and the radius. The other
        /// line is used if endPoint matches its end, otherwise the base line. contactPoint is
        /// written even when false is returned because the point is not on that line.
        /// </summary>
        public bool GetContactPointOfInscribedCircle(Point endPoint, double radius, ref Point contactPoint)
        {
            // 指定された円の半径から、直線と１座標Pで接する位置の長さを求める
            double xLenOfContactLine = OriginalParts.GetLengthOfBase(m_radian / 2, radius);

            // どちらの直線に対してか求める（交点から見てX=+の直線に対して）
            OriginalLine contactLine = m_baseLine;
            if (m_otherLine.IsEqalusEndPoint(endPoint))
            {
                // とある直線上チェックだが、baseLineと指定されたendPoint次第で間違う点に注意が必要
                // 毎回２つの直線があるメンバOriginalAngle内で処理したほうがいい
                contactLine = m_otherLine;
            }
            double degree = contactLine.GetDegrees();

            // 座標を求める
            contactPoint = rotatePointFromX(xLenOfContactLine, degree);

            // 求める角度が直線の半直線上にあるかどうか判定する
            return contactLine.IsPointOnLine(contactPoint);
        }

        public Point GetCentralPointOfInscribedCircle(double radius)
        {
            // 指定された円の半径から、内接円中心まで伸ばす斜線の長さを求める
            double lenObliqueSide = OriginalParts.GetLengthOfObliqueSide(m_radian / 2, radius);
            // 交点から見て左側の線をコントロールする線として、+-いずれの半直線からどの角度回転させるかを求める
            double degreeCorner = this.getDegrees() / 2;
            double degreeLine = m_baseLine.GetDegrees() + degreeCorner;

            // 座標を求める
            Point center = rotatePointFromX(lenObliqueSide, degreeLine);

            return center;
        }

        public Point GetCrossPointOfInscribedCircle(double radius)
        {
            // 指定された円の半径から、内接円中心まで、を求める
            double lenObliqueSide = OriginalParts.GetLengthOfObliqueSide(m_radian / 2, radius);
            // Subtracting the radius from the corner-to-centre distance gives the point where the
            // circle crosses the bisector nearest the corner.
            double length = lenObliqueSide - radius;

            // 交点から見て左側の線をコントロールする線として、+-いずれの半直線からどの角度回転させるかを求める
            double degreeCorner = this.getDegrees() / 2;
            double degreeLine = m_baseLine.GetDegrees() + degreeCorner;

            // 座標を求める
            Point center = rotatePointFromX(length, degreeLine);

            return center;
        }

        #region プライベート関数
        /// <summary>
        /// Rotates (xLength, 0) about the origin by moveDegrees, then shifts the result by the
        /// corner point.
        /// </summary>
        private Point rotatePointFromX(double xLength, double moveDegrees)
        {
            Point targetPoint = new Point(xLength, 0.0);
            double moveRadian = OriginalParts.ConvertDegrees2Radian(moveDegrees);
            Point movedPoint = OriginalParts.GetMovePoint(targetPoint, moveRadian);
            movedPoint.Offset(m_cornerPoint.X, m_cornerPoint.Y);

            return movedPoint;
        }

        /// <summary>
        /// 度数法で表した度数を取得する
        /// </summary>
        /// <returns>度数法で表した度数</returns>
        private double getDegrees()
        {
            return OriginalParts.ConvertRadian2Degrees(m_radian);
        }
        #endregion
    }
}
