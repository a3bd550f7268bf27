/*
 * Decides whether the band a tool sweeps along one shape, reaching half of ProjectMng.ToolSize to
 * each side of its offset path, touches another shape, and returns true to raise a warning. Each
 * Warning method takes a checked shape and a target shape. For an arc, JgMath.CenterFrom3pt
 * rebuilds the circle from three points, and the band is bounded by a left and a right offset arc
 * from JgMath.CulcOffsetPointArc plus two end segments joining them. A crossing counts only after
 * filtering: WarningChkIsCrossLines keeps points on a segment, and the angle helpers keep points
 * inside an arc's sweep. Ellipses are treated as circles, and each method returns as soon as one
 * test hits.
 */
using System.Windows.Forms;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;

namespace fenvovo
{
    /// <summary>
    /// 図形管理クラス
    /// </summary>
    partial class JGShapeMng
    {
        #region グループ内警告チェック

        /// <summary>
        /// オフセット弧と線 グループ内警告チェック
        /// </summary>
        /// <param name="chkshape"> チェック図形 xml</param>
        /// <param name="targetshape"> 対象図形 xmlshape</param>
        private bool WarningOffsetArcAndLineOtherGrp(JgShape chkshape, JgShape targetshape)
        {
            // Builds the band around the checked arc from its ToolOffsetPt1..3: two offset arcs
            // around one centre, half the tool size to the left and to the right, plus a segment
            // joining their starts and one joining their ends. The target is the segment Pt1-Pt2.
            // It warns when the target crosses either end segment, or meets either offset circle
            // at a point that is both on the target segment and within that offset arc's sweep.
            var ret = default(bool);
            var cX = default(double);
            var Cy = default(double);
            var Sl1Pt1X = default(double);
            var Sl1Pt1Y = default(double);
            var Sl1Pt2X = default(double);
            var Sl1Pt2Y = default(double);
            var Sl2Pt1X = default(double);
            var Sl2Pt1Y = default(double);
            var Sl2Pt2X = default(double);
            var Sl2Pt2Y = default(double);
            var Lr1X = default(double);
            var Lr1Y = default(double);
            var Lr2X = default(double);
            var Lr2Y = default(double);
            // CrossX11..CrossY12 receive the two points where the target's line meets the left
            // offset circle, and CrossX21..CrossY22 those for the right one;
            // CulcCrossPointLineAndArc fills both points of a pair at once.
            var CrossX11 = default(double);
            var CrossY11 = default(double);
            var CrossX12 = default(double);
            var CrossY12 = default(double);
            double Radius2;
            var CrossX21 = default(double);
            var CrossY21 = default(double);
            var CrossX22 = default(double);
            var CrossY22 = default(double);
            double Radius3;
            var Sangle = default(double);
            var Mangle = default(double);
            var Eangle = default(double);
            var ClockWise = default(bool);
            //オフセットされた円の中心点と半径を計算
            ret = JgMath.CenterFrom3pt(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, ref cX, ref Cy);

            //left側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2, ref Sl1Pt1X, ref Sl1Pt1Y, ref Lr1X, ref Lr1Y, ref Sl1Pt2X, ref Sl1Pt2Y);

            //right側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2, ref Sl2Pt1X, ref Sl2Pt1Y, ref Lr2X, ref Lr2Y, ref Sl2Pt2X, ref Sl2Pt2Y);

            //中心点からの直線距離を求める left
            Radius2 = JgMath.CulcDist(cX, Cy, Sl1Pt1X, Sl1Pt1Y, true);

            //中心点からの直線距離を求める right
            Radius3 = JgMath.CulcDist(cX, Cy, Sl2Pt1X, Sl2Pt1Y, true);

            //図面の図形線と交差チェック
            ret = JgMath.IsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y);
            // The segment from Sl1Pt1 to Sl2Pt1 joins the start points of the left and right
            // offset arcs and closes the band at the arc's start, so a target line crossing it
            // enters the band there.
            if (ret == true)
            {
                return true;
            }

            //図面の図形線と交差チェック
            ret = JgMath.IsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, Lr1X, Lr1Y, Lr2X, Lr2Y);
            // Lr1 and Lr2 are the end outputs of the offset calculation, so this tests the
            // segment joining the two offset end points, which closes the band at its end.
            if (ret == true)
            {
                return true;
            }

            //オフセットされた円と図面の図形線の交点を算出 1
            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cX, Cy, Sl1Pt1X, Sl1Pt1Y)), out Sangle);

            // Despite their names, Mangle holds the end angle (Lr1) and Eangle the middle angle
            // (Sl1Pt2), the order GetClockWise takes them in. The middle angle tells which of the
            // two possible sweeps between start and end the arc covers.
            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cX, Cy, Lr1X, Lr1Y)), out Mangle);

            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cX, Cy, Sl1Pt2X, Sl1Pt2Y)), out Eangle);

            // GetClockWise takes start, end, middle. Example: start 350, end 20, middle 5 gives
            // true, because growing from 350 through 0 reaches 5 before 20, so the left arc sweeps
            // that way and the sweep tests below use that sense.
            ClockWise = GetClockWise(Sangle, Mangle, Eangle);


            // CulcCrossPointLineAndArc works on the whole line through the target's end points and
            // the whole left offset circle of radius Radius2. When it reports crossings, each of
            // the two points must still pass the on-segment test and the sweep test before it
            // counts.
            ret = JgMath.CulcCrossPointLineAndArc(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, cX, Cy, Radius2, ref CrossX11, ref CrossY11, ref CrossX12, ref CrossY12);
            if (ret)
            {
                //円の１点めが線分上に存在しているか
                ret = WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX11, CrossY11);
                // A crossing on the target segment counts only if its angle from the centre falls
                // on the left arc's sweep from Sangle to Mangle; a hit on the rest of that circle
                // lies outside the band.
                if (ret)
                {
                    // Mangle is the end angle: CulcOffsetPointArc returns start, end, middle, so Lr1 is
                    // the offset end point and Sl1Pt2 the offset middle point.
                    ret = CheckAngleLineAndArc(cX, Cy, CrossX11, CrossY11, Sangle, Mangle, ClockWise);
                    //図面図形線と円が交差しているか
                    if (ret)
                    {
                        return true;
                    }
                }
                //円の２点めが線分上に存在しているか
                ret = WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX12, CrossY12);
                // The second crossing point is tested the same way, since the line can meet the
                // circle twice and only one of the two may lie on both the segment and the arc.
                if (ret)
                {
                    ret = CheckAngleLineAndArc(cX, Cy, CrossX12, CrossY12, Sangle, Mangle, ClockWise);
                    //図面図形線と円が交差しているか
                    if (ret)
                    {
                        return true;
                    }
                }
            }

            // 2
            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cX, Cy, Sl2Pt1X, Sl2Pt1Y)), out Sangle);

            // From here the same angles and tests repeat for the right offset arc, with start
            // Sl2Pt1, end Lr2, middle Sl2Pt2 and radius Radius3; Sangle, Mangle, Eangle and
            // ClockWise are overwritten, so the left-side values are gone.
            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cX, Cy, Lr2X, Lr2Y)), out Mangle);

            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cX, Cy, Sl2Pt2X, Sl2Pt2Y)), out Eangle);

            ClockWise = GetClockWise(Sangle, Mangle, Eangle);

            ret = JgMath.CulcCrossPointLineAndArc(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, cX, Cy, Radius3, ref CrossX21, ref CrossY21, ref CrossX22, ref CrossY22);
            // Both right-side crossings pass the same segment and sweep filters as the left ones;
            // the right circle shares the centre (cX, Cy) with the left one.
            if (ret)
            {
                //円の１点めが線分上に存在しているか
                ret = WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX21, CrossY21);
                if (ret)
                {
                    ret = CheckAngleLineAndArc(cX, Cy, CrossX21, CrossY21, Sangle, Mangle, ClockWise);
                    //図面図形線と円が交差しているか
                    if (ret)
                    {
                        return true;
                    }
                }
                //円の２点めが線分上に存在しているか
                ret = WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX22, CrossY22);
                if (ret)
                {
                    ret = CheckAngleLineAndArc(cX, Cy, CrossX22, CrossY22, Sangle, Mangle, ClockWise);
                    //図面図形線と円が交差しているか
                    if (ret)
                    {
                        return true;
                    }
                }
            }
            // Reached only when neither end segment is crossed and no crossing of either offset
            // circle lies both on the target segment and on its offset arc.
            return false;
        }

        /// <summary>
        /// オフセット弧と弧 グループ内警告チェック
        /// </summary>
        /// <param name="chkshape">チェック図形 xml</param>
        /// <param name="targetshape">対象図形 xml</param>
        private bool WarningOffsetArcAndArcPathGrp(JgShape chkshape, JgShape targetshape)
        {
            // Both shapes are arcs read from their ToolOffsetPt1..3 as start, end, middle, and the
            // checked one is widened into a band as in the arc-and-line test. The target arc, with
            // centre (Pt2Tempx, Pt2Tempy) and radius Radius4, is tested against the left offset
            // arc, the right offset arc and the two end segments, and any accepted contact returns
            // true at once.
            var ret = default(bool);
            var cX = default(double); //オフセットされたxml円の中心点
            var Cy = default(double); //オフセットされたxml円の中心点
            var Sl1Pt1X = default(double); //左側オフセット弧円の始点X;
            var Sl1Pt1Y = default(double); //左側オフセット弧円の始点Y;
            var Sl1Pt2X = default(double); //左側オフセット弧円の終点X;
            var Sl1Pt2Y = default(double); //左側オフセット弧円の終点Y;
            var Sl1Pt3X = default(double); //左側オフセット弧円の中点X;
            var Sl1Pt3Y = default(double); //左側オフセット弧円の中点Y;
            var Sl2Pt1X = default(double); //右側オフセット弧円の始点X;
            var Sl2Pt1Y = default(double); //右側オフセット弧円の始点Y;
            var Sl2Pt2X = default(double); //右側オフセット弧円の終点X;
            var Sl2Pt2Y = default(double); //右側オフセット弧円の終点Y;
            var Sl2Pt3X = default(double); //右側オフセット弧円の中点X;
            var Sl2Pt3Y = default(double); //右側オフセット弧円の中点Y;
            double Radius2; //左オフセットされた弧xml円の半径
            double Radius3; //右オフセットされた弧xml円の半径
            var Pt2Tempx = default(double); //オフセットされたxml円の中心点
            var Pt2Tempy = default(double); //オフセットされたxml円の中心点
            double Radius4; //未オフセットされたxml円の半径
            var Crossx1 = default(double); //図面図形（円）との交点のｘ座標
            var Crossy1 = default(double); //図面図形（円）との交点のｙ座標
            var Crossx2 = default(double); //図面図形（円）との交点のｘ座標２
            var Crossy2 = default(double); //図面図形（円）との交点のｙ座標２
            var CrossX1 = default(double); //円の交点１
            var CrossY1 = default(double); //円の交点１
            var CrossX2 = default(double); //円の交点２
            var CrossY2 = default(double); //円の交点２

            //オフセットされた円の中心点と半径を計算
            ret = JgMath.CenterFrom3pt(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, ref cX, ref Cy);

            //left側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2, ref Sl1Pt1X, ref Sl1Pt1Y, ref Sl1Pt2X, ref Sl1Pt2Y, ref Sl1Pt3X, ref Sl1Pt3Y);

            //right側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2, ref Sl2Pt1X, ref Sl2Pt1Y, ref Sl2Pt2X, ref Sl2Pt2Y, ref Sl2Pt3X, ref Sl2Pt3Y);

            //中心点からの直線距離を求める left
            Radius2 = JgMath.CulcDist(cX, Cy, Sl1Pt1X, Sl1Pt1Y, true);

            //中心点からの直線距離を求める right
            Radius3 = JgMath.CulcDist(cX, Cy, Sl2Pt1X, Sl2Pt1Y, true);

            //オフセットされた targetshapeの円の中心点と半径を計算
            ret = JgMath.CenterFrom3pt(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, ref Pt2Tempx, ref Pt2Tempy);

            //１つ目の円半径
            Radius4 = JgMath.CulcDist(Pt2Tempx, Pt2Tempy, targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, true);

            //中心が同じかつ半径が同じ場合は重複とみなしに修正 left check
            if (cX == Pt2Tempx && Cy == Pt2Tempy)
            {
                // Concentric case. Centres and radii are compared with ==, so only exactly equal
                // values come here. Circles with one centre and one radius coincide and have no
                // separate crossing points, so the arcs are tested for overlapping sweeps instead.
                // With equal centres but another radius they never meet, and this side adds
                // nothing.
                if (Radius2 == Radius4)
                {
                    // ChkArcAndArcAngle gets the left offset arc and the target arc, both measured
                    // from (cX, Cy), which equals the target's centre in this branch.
                    ret = ChkArcAndArcAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, cX, Cy);
                    if (ret)
                    {
                        return true;
                    }
                }
            }
            else
            {
                //図面図形と弧の左側オフセット線の交点を求める 1
                ret = JgMath.CulcCrossPointArcAndArc(cX, Cy, Pt2Tempx, Pt2Tempy, Radius2, Radius4, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
                // For circles with different centres, a false result means no crossing. Otherwise
                // the two points (Crossx1, Crossy1) and (CrossX1, CrossY1) lie on both whole
                // circles and still need the sweep filters.
                if (ret)
                {
                    // A crossing counts only inside both sweeps: first the checked shape's left
                    // offset arc, then the target arc. A point on the left arc but on the part of
                    // the target circle the target arc does not cover is passed over.
                    if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, Crossx1, Crossy1))
                    {
                        if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, Crossx1, Crossy1))
                        {
                            return true;
                        }
                    }
                    // The second crossing gets the same two tests; the two point names differ only
                    // by letter case.
                    if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, CrossX1, CrossY1))
                    {
                        if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, CrossX1, CrossY1))
                        {
                            return true;
                        }
                    }
                }
            }

            //中心が同じかつ半径が同じ場合は重複とみなしに修正 right check
            if (cX == Pt2Tempx && Cy == Pt2Tempy)
            {
                // Same concentric test for the right offset arc with Radius3. Each side's radius
                // is compared with Radius4 on its own.
                if (Radius3 == Radius4)
                {
                    ret = ChkArcAndArcAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, cX, Cy);
                    if (ret)
                    {
                        return true;
                    }
                }
            }
            else
            {
                //図面図形と弧の右側オフセット線の交点を求める 2
                ret = JgMath.CulcCrossPointArcAndArc(cX, Cy, Pt2Tempx, Pt2Tempy, Radius3, Radius4, ref Crossx2, ref Crossy2, ref CrossX2, ref CrossY2);
                // The right-side crossings go into Crossx2/Crossy2 and CrossX2/CrossY2 and must
                // pass the same two sweep tests as the left side.
                if (ret)
                {
                    if (ChkPointAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, Crossx2, Crossy2))
                    {
                        if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, Crossx2, Crossy2))
                        {
                            return true;
                        }
                    }
                    if (ChkPointAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, CrossX2, CrossY2))
                    {
                        if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, CrossX2, CrossY2))
                        {
                            return true;
                        }
                    }
                }
            }

            //図面図形と弧の始点側オフセット端線の交点を求める 3
            ret = JgMath.CulcCrossPointLineAndArc(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, Pt2Tempx, Pt2Tempy, Radius4, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
            // The start segment runs from the left offset start Sl1Pt1 to the right offset start
            // Sl2Pt1. Crossx1 and the other first-pair variables are reused here, overwriting
            // left-side results that were already used above.
            if (ret)
            {
                // The crossing is computed against the whole line through the start segment, so it
                // must fall on that segment, and on the target arc's sweep rather than elsewhere
                // on its circle.
                if (WarningChkIsCrossLines(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, Crossx1, Crossy1))
                {
                    if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, Crossx1, Crossy1))
                    {
                        return true;
                    }
                }
                if (WarningChkIsCrossLines(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, CrossX1, CrossY1))
                {
                    if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, CrossX1, CrossY1))
                    {
                        return true;
                    }
                }
            }

            //図面図形と弧の終点側オフセット端線の交点を求める 4
            ret = JgMath.CulcCrossPointLineAndArc(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, Pt2Tempx, Pt2Tempy, Radius4, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
            // The end segment joins Sl1Pt2 and Sl2Pt2, the ends of the two offset arcs, and is
            // tested exactly like the start segment.
            if (ret)
            {
                if (WarningChkIsCrossLines(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, Crossx1, Crossy1))
                {
                    if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, Crossx1, Crossy1))
                    {
                        return true;
                    }
                }
                if (WarningChkIsCrossLines(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, CrossX1, CrossY1))
                {
                    if (ChkPointAngle(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y, CrossX1, CrossY1))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// オフセット弧と弧 グループ内警告チェック
        /// </summary>
        /// <param name="chkshape">チェック図形 xml</param>
        /// <param name="targetshape">対象図形 xml</param>
        private bool WarningOffsetArcAndArcOtherGrp(JgShape chkshape, JgShape targetshape)
        {
            // Same band test as WarningOffsetArcAndArcPathGrp, except that the target arc is read
            // from its drawn points Pt1..Pt3 rather than its ToolOffsetPt points, and a final test
            // catches a target whose start point lies inside the band without crossing its edges.
            var ret = default(bool);
            var cX = default(double); //オフセットされたxml円の中心点
            var Cy = default(double); //オフセットされたxml円の中心点
            var Sl1Pt1X = default(double); //左側オフセット弧円の始点X;
            var Sl1Pt1Y = default(double); //左側オフセット弧円の始点Y;
            var Sl1Pt2X = default(double); //左側オフセット弧円の終点X;
            var Sl1Pt2Y = default(double); //左側オフセット弧円の終点Y;
            var Sl1Pt3X = default(double); //左側オフセット弧円の中点X;
            var Sl1Pt3Y = default(double); //左側オフセット弧円の中点Y;
            var Sl2Pt1X = default(double); //右側オフセット弧円の始点X;
            var Sl2Pt1Y = default(double); //右側オフセット弧円の始点Y;
            var Sl2Pt2X = default(double); //右側オフセット弧円の終点X;
            var Sl2Pt2Y = default(double); //右側オフセット弧円の終点Y;
            var Sl2Pt3X = default(double); //右側オフセット弧円の中点X;
            var Sl2Pt3Y = default(double); //右側オフセット弧円の中点Y;
            double Radius2; //左オフセットされた弧xml円の半径
            double Radius3; //右オフセットされた弧xml円の半径
            var Pt2Tempx = default(double); //オフセットされたxml円の中心点
            var Pt2Tempy = default(double); //オフセットされたxml円の中心点
            double Radius4; //未オフセットされたxml円の半径
            var Crossx1 = default(double); //図面図形（円）との交点のｘ座標
            var Crossy1 = default(double); //図面図形（円）との交点のｙ座標
            var Crossx2 = default(double); //図面図形（円）との交点のｘ座標２
            var Crossy2 = default(double); //図面図形（円）との交点のｙ座標２
            var CrossX1 = default(double); //円の交点１
            var CrossY1 = default(double); //円の交点１
            var CrossX2 = default(double); //円の交点２
            var CrossY2 = default(double); //円の交点２

            //オフセットされた円の中心点と半径を計算
            ret = JgMath.CenterFrom3pt(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, ref cX, ref Cy);

            //left側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2, ref Sl1Pt1X, ref Sl1Pt1Y, ref Sl1Pt2X, ref Sl1Pt2Y, ref Sl1Pt3X, ref Sl1Pt3Y);

            //right側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2, ref Sl2Pt1X, ref Sl2Pt1Y, ref Sl2Pt2X, ref Sl2Pt2Y, ref Sl2Pt3X, ref Sl2Pt3Y);

            //中心点からの直線距離を求める left
            Radius2 = JgMath.CulcDist(cX, Cy, Sl1Pt1X, Sl1Pt1Y, true);

            //中心点からの直線距離を求める right
            Radius3 = JgMath.CulcDist(cX, Cy, Sl2Pt1X, Sl2Pt1Y, true);

            //複合グループチェックのオフセットされた円の中心点と半径を計算
            ret = JgMath.CenterFrom3pt(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, ref Pt2Tempx, ref Pt2Tempy);

            //１つ目の円半径
            Radius4 = JgMath.CulcDist(Pt2Tempx, Pt2Tempy, targetshape.Pt1.X, targetshape.Pt1.Y, true);

            //中心が同じかつ半径が同じ場合は重複とみなしに修正 left check
            if (cX == Pt2Tempx && Cy == Pt2Tempy)
            {
                // As in the path version, only exactly equal centres and an exactly equal radius
                // lead to the sweep-overlap test.
                if (Radius2 == Radius4)
                {
                    ret = ChkArcAndArcAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, cX, Cy);
                    if (ret)
                    {
                        return true;
                    }
                }
            }
            else
            {
                //図面図形と弧の左側オフセット線の交点を求める 1
                ret = JgMath.CulcCrossPointArcAndArc(cX, Cy, Pt2Tempx, Pt2Tempy, Radius2, Radius4, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
                if (ret)
                {
                    if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, Crossx1, Crossy1))
                    {
                        if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, Crossx1, Crossy1))
                        {
                            return true;
                        }
                    }
                    if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, CrossX1, CrossY1))
                    {
                        if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, CrossX1, CrossY1))
                        {
                            return true;
                        }
                    }
                }
            }

            //中心が同じかつ半径が同じ場合は重複とみなしに修正 right check
            if (cX == Pt2Tempx && Cy == Pt2Tempy)
            {
                if (Radius3 == Radius4)
                {
                    // The sweep-overlap test compares the right offset arc with the drawn target
                    // arc around the shared centre.
                    ret = ChkArcAndArcAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, cX, Cy);
                    if (ret)
                    {
                        return true;
                    }
                }
            }
            else
            {
                //図面図形と弧の右側オフセット線の交点を求める 2
                ret = JgMath.CulcCrossPointArcAndArc(cX, Cy, Pt2Tempx, Pt2Tempy, Radius3, Radius4, ref Crossx2, ref Crossy2, ref CrossX2, ref CrossY2);
                if (ret)
                {
                    if (ChkPointAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, Crossx2, Crossy2))
                    {
                        if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, Crossx2, Crossy2))
                        {
                            return true;
                        }
                    }
                    if (ChkPointAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, CrossX2, CrossY2))
                    {
                        if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, CrossX2, CrossY2))
                        {
                            return true;
                        }
                    }
                }
            }

            //図面図形と弧の始点側オフセット端線の交点を求める 3
            ret = JgMath.CulcCrossPointLineAndArc(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, Pt2Tempx, Pt2Tempy, Radius4, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
            // The end segments are intersected with the target circle of radius Radius4, then
            // filtered to the segment and to the target arc's sweep.
            if (ret)
            {
                if (WarningChkIsCrossLines(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, Crossx1, Crossy1))
                {
                    if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, Crossx1, Crossy1))
                    {
                        return true;
                    }
                }
                if (WarningChkIsCrossLines(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, CrossX1, CrossY1))
                {
                    if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, CrossX1, CrossY1))
                    {
                        return true;
                    }
                }
            }

            //図面図形と弧の終点側オフセット端線の交点を求める 4
            ret = JgMath.CulcCrossPointLineAndArc(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, Pt2Tempx, Pt2Tempy, Radius4, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
            if (ret)
            {
                if (WarningChkIsCrossLines(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, Crossx1, Crossy1))
                {
                    if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, Crossx1, Crossy1))
                    {
                        return true;
                    }
                }
                if (WarningChkIsCrossLines(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, CrossX1, CrossY1))
                {
                    if (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, CrossX1, CrossY1))
                    {
                        return true;
                    }
                }
            }
            // TempK1 and TempK2 become the larger and smaller of the two offset radii, so the
            // radial band is [TempK2, TempK1] whichever side lies outside.
            double TempK1;
            double TempK2;
            var TempK3 = default(double);
            if (Radius2 > Radius3)
            {
                TempK1 = Radius2;
                TempK2 = Radius3;
            }
            else
            {
                TempK1 = Radius3;
                TempK2 = Radius2;
            }
            // TempK3 is the distance from the checked centre to the target's start point Pt1.
            // Example: offset radii 11 (left) and 9 (right) give TempK1 = 11 and TempK2 = 9; a Pt1
            // at distance 10 lies in the band, one at 12 does not.
            TempK3 = JgMath.CulcDist(cX, Cy, targetshape.Pt1.X, targetshape.Pt1.Y, true);

            //中心が同じかつ半径がオフセットの間の場合重複とみなしに修正
            if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, targetshape.Pt1.X, targetshape.Pt1.Y))
            {
                // Both conditions must hold: Pt1 on the angular sweep of the left offset arc,
                // checked with ChkPointAngle against Sl1's three points, and at a distance inside
                // the band. Because every crossing test above has already missed, this one point
                // stands for the whole target arc.
                if (TempK3 >= TempK2 && TempK3 <= TempK1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// オフセット線と楕円 グループ内警告チェック
        /// </summary>
        /// <param name="chkshape">チェック図形 xml</param>
        /// <param name="targetshape">対象図形 xml</param>
        private bool WarningOffsetLineAndellipseOtherGrp(JgShape chkshape, JgShape targetshape)
        {
            // The target ellipse is handled as a circle, centred at the midpoint of Pt1 and Pt2
            // with a radius of half their distance. Example: Pt1 (0,0) and Pt2 (10,0) give centre
            // (5,0) and Radius5 5.
            var ret = default(bool);
            double Pt1X;
            double Pt1Y;
            double Radius5;

            //targetshapeの楕円の中心点を求める
            Pt1X = (targetshape.Pt1.X + targetshape.Pt2.X) / 2;
            Pt1Y = (targetshape.Pt1.Y + targetshape.Pt2.Y) / 2;
            // The centre is also stored in targetshape.Pt3; the test below uses the local Pt1X and
            // Pt1Y.
            targetshape.Pt3.X = Pt1X;
            targetshape.Pt3.Y = Pt1Y;

            //半径を求める
            Radius5 = JgMath.CulcDist(Pt1X, Pt1Y, targetshape.Pt1.X, targetshape.Pt1.Y, true);

            // The checked shape contributes only ToolOffsetPt1 and ToolOffsetPt2, the end points
            // of its offset line, and the result of WarningChkRectContainsEllipse is returned
            // unchanged.
            ret = WarningChkRectContainsEllipse(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, Pt1X, Pt1Y, Radius5);
            if (ret)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// オフセット弧と楕円 グループ内警告チェック
        /// </summary>
        private bool WarningOffsetArcAndellipseOtherGrp(JgShape chkshape, JgShape targetshape)
        {
            // Combines the arc band of the arc tests with the circle view of the ellipse used in
            // WarningOffsetLineAndellipseOtherGrp. Because the target is a whole circle, a
            // crossing only needs to lie on the checked offset arc's sweep, with no sweep test on
            // the target side.
            var ret = default(bool);
            var cX = default(double); //オフセットされたxml円の中心点
            var Cy = default(double); //オフセットされたxml円の中心点
            var Sl1Pt1X = default(double); //左側オフセット弧円の始点X;
            var Sl1Pt1Y = default(double); //左側オフセット弧円の始点Y;
            var Sl1Pt2X = default(double); //左側オフセット弧円の終点X;
            var Sl1Pt2Y = default(double); //左側オフセット弧円の終点Y;
            var Sl1Pt3X = default(double); //左側オフセット弧円の中点X;
            var Sl1Pt3Y = default(double); //左側オフセット弧円の中点Y;
            var Sl2Pt1X = default(double); //右側オフセット弧円の始点X;
            var Sl2Pt1Y = default(double); //右側オフセット弧円の始点Y;
            var Sl2Pt2X = default(double); //右側オフセット弧円の終点X;
            var Sl2Pt2Y = default(double); //右側オフセット弧円の終点Y;
            var Sl2Pt3X = default(double); //右側オフセット弧円の中点X;
            var Sl2Pt3Y = default(double); //右側オフセット弧円の中点Y;
            double Radius2; //左オフセットされた弧xml円の半径
            double Radius3; //右オフセットされた弧xml円の半径
            double Pt2Tempx; //楕円の中心点
            double Pt2Tempy; //楕円の中心点
            double Radius5;
            var Crossx1 = default(double); //図面図形（円）との交点のｘ座標
            var Crossy1 = default(double); //図面図形（円）との交点のｙ座標
            var CrossX1 = default(double); //円の交点２
            var CrossY1 = default(double); //円の交点２

            //targetshapeの楕円の中心点を求める
            targetshape.Pt3.X = (targetshape.Pt1.X + targetshape.Pt2.X) / 2;
            targetshape.Pt3.Y = (targetshape.Pt1.Y + targetshape.Pt2.Y) / 2;

            //オフセットされた円の中心点と半径を計算
            ret = JgMath.CenterFrom3pt(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, ref cX, ref Cy);

            //left側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2, ref Sl1Pt1X, ref Sl1Pt1Y, ref Sl1Pt2X, ref Sl1Pt2Y, ref Sl1Pt3X, ref Sl1Pt3Y);

            //right側オフセット線 算出
            ret = JgMath.CulcOffsetPointArc(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt2.X, chkshape.ToolOffsetPt2.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2, ref Sl2Pt1X, ref Sl2Pt1Y, ref Sl2Pt2X, ref Sl2Pt2Y, ref Sl2Pt3X, ref Sl2Pt3Y);

            //中心点からの直線距離を求める left
            Radius2 = JgMath.CulcDist(cX, Cy, Sl1Pt1X, Sl1Pt1Y, true);

            //中心点からの直線距離を求める right
            Radius3 = JgMath.CulcDist(cX, Cy, Sl2Pt1X, Sl2Pt1Y, true);

            //targetshapeの楕円の中心点
            Pt2Tempx = targetshape.Pt3.X;
            // The centre is read back from targetshape.Pt3, so the two assignments at the top of
            // the method must stay before this read.
            Pt2Tempy = targetshape.Pt3.Y;

            //１つ目の円半径
            Radius5 = JgMath.CulcDist(Pt2Tempx, Pt2Tempy, targetshape.Pt1.X, targetshape.Pt1.Y, true);

            //targetshapeの楕円の中心点に対するleft側の交点チェック
            {
                // Equal centres and an equal radius mean the target circle coincides with the left
                // offset circle, which is reported at once without an angle test; equal centres
                // with another radius test nothing on this side.
                if (cX == Pt2Tempx && Cy == Pt2Tempy)
                {
                    if (Radius2 == Radius5)
                    {
                        return true;
                    }
                }
                else
                {
                    //図面図形と弧の左側オフセット線の交点を求める 1
                    ret = JgMath.CulcCrossPointArcAndArc(cX, Cy, Pt2Tempx, Pt2Tempy, Radius2, Radius5, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
                    // Either crossing on the left offset arc's sweep is enough, since every point
                    // of the target circle belongs to the target.
                    if (ret)
                    {
                        if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, Crossx1, Crossy1))
                        {
                            return true;
                        }
                        if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, CrossX1, CrossY1))
                        {
                            return true;
                        }
                    }
                }
            }

            //targetshapeの楕円の中心点に対するright側の交点チェック
            {
                //中心が同じかつ半径が同じ場合は重複とみなしに修正 right check
                if (cX == Pt2Tempx && Cy == Pt2Tempy)
                {
                    // The right side mirrors the left: a coincident circle returns true, otherwise
                    // crossings with the right offset circle count when they fall on the right
                    // arc's sweep.
                    if (Radius3 == Radius5)
                    {
                        return true;
                    }
                }
                else
                {
                    //図面図形と弧の右側オフセット線の交点を求める 2
                    ret = JgMath.CulcCrossPointArcAndArc(cX, Cy, Pt2Tempx, Pt2Tempy, Radius3, Radius5, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
                    if (ret)
                    {
                        if (ChkPointAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, Crossx1, Crossy1))
                        {
                            return true;
                        }
                        if (ChkPointAngle(Sl2Pt1X, Sl2Pt1Y, Sl2Pt2X, Sl2Pt2Y, Sl2Pt3X, Sl2Pt3Y, CrossX1, CrossY1))
                        {
                            return true;
                        }
                    }
                }
            }

            //図面図形と弧の始点側オフセット端線の交点を求める 3
            ret = JgMath.CulcCrossPointLineAndArc(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, Pt2Tempx, Pt2Tempy, Radius5, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
            // The target circle's crossings with the start segment Sl1Pt1-Sl2Pt1 count whenever
            // they lie on that segment; a full circle needs no sweep filter.
            if (ret)
            {
                if (WarningChkIsCrossLines(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, Crossx1, Crossy1))
                {
                    return true;
                }
                if (WarningChkIsCrossLines(Sl1Pt1X, Sl1Pt1Y, Sl2Pt1X, Sl2Pt1Y, CrossX1, CrossY1))
                {
                    return true;
                }
            }

            //図面図形と弧の終点側オフセット端線の交点を求める 4
            ret = JgMath.CulcCrossPointLineAndArc(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, Pt2Tempx, Pt2Tempy, Radius5, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1);
            // The end segment Sl1Pt2-Sl2Pt2 is tested the same way as the start segment.
            if (ret)
            {
                if (WarningChkIsCrossLines(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, Crossx1, Crossy1))
                {
                    return true;
                }
                if (WarningChkIsCrossLines(Sl1Pt2X, Sl1Pt2Y, Sl2Pt2X, Sl2Pt2Y, CrossX1, CrossY1))
                {
                    return true;
                }
            }
            double TempK1;
            double TempK2;
            var TempK3 = default(double);
            // As in WarningOffsetArcAndArcOtherGrp, TempK1 and TempK2 bound the band radially, and
            // TempK3 places the target's Pt1, one end of its diameter, against that range.
            if (Radius2 > Radius3)
            {
                TempK1 = Radius2;
                TempK2 = Radius3;
            }
            else
            {
                TempK1 = Radius3;
                TempK2 = Radius2;
            }
            TempK3 = JgMath.CulcDist(cX, Cy, targetshape.Pt1.X, targetshape.Pt1.Y, true);

            //中心が同じかつ半径がオフセットの間の場合重複とみなしに修正
            if (ChkPointAngle(Sl1Pt1X, Sl1Pt1Y, Sl1Pt2X, Sl1Pt2Y, Sl1Pt3X, Sl1Pt3Y, targetshape.Pt1.X, targetshape.Pt1.Y))
            {
                // Example: offset radii 9 and 11 and a Pt1 at distance 10 on the left arc's sweep
                // give true, covering a target circle that sits inside the band without crossing
                // its edges.
                if (TempK3 >= TempK2 && TempK3 <= TempK1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// オフセット楕円と直線 グループ内警告チェック
        /// </summary>
        /// <param name="chkshape">チェック図形 xml</param>
        /// <param name="targetshape">対象図形 xml</param>
        private bool WarningOffsetllipseAndLineOtherGrp(JgShape chkshape, JgShape targetshape)
        {
            // The checked ellipse is taken as a circle around ToolOffsetPt3. Each side's offset
            // circle has the radius from that centre to the point CulcOffsetPointEllipse returns
            // for the side, and the target is the segment Pt1-Pt2.
            var ret = default(bool);
            var PtXTemp = default(double);
            var PtYTemp = default(double);
            double Radius;
            double TargetDist;
            double cX;
            double Cy;
            var CrossX1 = default(double);
            var Crossy1 = default(double);
            var CrossX2 = default(double);
            var Crossy2 = default(double);
            //左側オフセット線 算出
            ret = JgMath.CulcOffsetPointEllipse(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.left, ProjectMng.ToolSize / 2, ref PtXTemp, ref PtYTemp);
            // Radius is reused three times: first for the left offset radius, then for the right
            // offset radius after the second CulcOffsetPointEllipse call, and last for the
            // unwidened radius in the final test.
            Radius = JgMath.CulcDist(chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, PtXTemp, PtYTemp, true);
            cX = chkshape.ToolOffsetPt3.X;
            Cy = chkshape.ToolOffsetPt3.Y;
            //オフセット 左側の楕円と図面図形が交差するか求める。
            ret = JgMath.CulcCrossPointLineAndArc(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, cX, Cy, Radius, ref CrossX1, ref Crossy1, ref CrossX2, ref Crossy2);
            if (ret)
            {
                // Either crossing on the target segment is enough, since the offset circle is
                // closed and has no sweep to check.
                if (WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX1, Crossy1) || WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX2, Crossy2))
                {
                    return true;
                }
            }

            //右側オフセット線 算出
            ret = JgMath.CulcOffsetPointEllipse(chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, JgMath.ptlinepos.right, ProjectMng.ToolSize / 2, ref PtXTemp, ref PtYTemp);
            // The centre cX, Cy is the same as on the left side; only the side argument changes,
            // so Radius now belongs to the right offset circle.
            Radius = JgMath.CulcDist(chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, PtXTemp, PtYTemp, true);

            //オフセット 右側の楕円と図面図形が交差するか求める。
            ret = JgMath.CulcCrossPointLineAndArc(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, cX, Cy, Radius, ref CrossX1, ref Crossy1, ref CrossX2, ref Crossy2);
            if (ret)
            {
                if (WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX1, Crossy1) || WarningChkIsCrossLines(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, CrossX2, Crossy2))
                {
                    return true;
                }
            }

            //図面図形の始点がオフセット幅の内側にあるか求める。
            Radius = JgMath.CulcDist(chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, true);
            // Radius is now the distance from ToolOffsetPt3 to ToolOffsetPt1, and the band is
            // Radius plus or minus half the tool size. Example: Radius 10 and tool size 2 give [9,
            // 11], so a target start point at distance 10.5 gives true.
            TargetDist = JgMath.CulcDist(chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, targetshape.Pt1.X, targetshape.Pt1.Y, true);
            // This test catches a segment lying wholly between the two offset circles, which
            // crosses neither of them.
            if (TargetDist <= Radius + ProjectMng.ToolSize / 2 && TargetDist >= Radius - ProjectMng.ToolSize / 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// オフセット楕円と弧 グループ外警告チェック
        /// </summary>
        /// <param name="chkshape">チェック図形 xml</param>
        /// <param name="targetshape">対象図形 xml</param>
        private bool WarningOffsetllipseAndArcOtherGrp(JgShape chkshape, JgShape targetshape)
        {
            // As in the ellipse-versus-line test, the checked ellipse is a circle around
            // ToolOffsetPt3 through ToolOffsetPt1, and its band reaches half the tool size inside
            // and outside it. The target arc is taken from its drawn points Pt1 (start), Pt2 (end)
            // and Pt3 (middle).
            double cX = chkshape.ToolOffsetPt3.X;
            double Cy = chkshape.ToolOffsetPt3.Y;
            // Radius is the unwidened circle; the loop below derives both band edges from it
            // instead of calling CulcOffsetPointEllipse.
            double Radius = JgMath.CulcDist(cX, Cy, chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, true);
            double Pt2Tempx = 0, Pt2Tempy = 0;
            // Three target points on one line give no centre, and the method then returns false
            // without any further test.
            if (!JgMath.CenterFrom3pt(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, ref Pt2Tempx, ref Pt2Tempy)) return false;
            double Radius4 = JgMath.CulcDist(Pt2Tempx, Pt2Tempy, targetshape.Pt1.X, targetshape.Pt1.Y, true);

            // A crossing of the target circle with either edge of the band counts when it lies on
            // the arc's sweep. Concentric circles have no single crossing; the test below decides.
            foreach (double edge in new[] { Radius - ProjectMng.ToolSize / 2, Radius + ProjectMng.ToolSize / 2 })
            {
                double Crossx1 = 0, Crossy1 = 0, CrossX1 = 0, CrossY1 = 0;
                // An edge radius of zero or less is no circle and is skipped. Example: Radius 0.5
                // with tool size 2 gives an inner edge of -0.5, so only the outer edge at 1.5 is
                // tested.
                if (edge <= 0 || (cX == Pt2Tempx && Cy == Pt2Tempy)) continue;
                // The crossings of the two circles count when either lies on the target arc's
                // sweep; the band edges are full circles, so no sweep test applies on the checked
                // side.
                if (JgMath.CulcCrossPointArcAndArc(cX, Cy, Pt2Tempx, Pt2Tempy, edge, Radius4, ref Crossx1, ref Crossy1, ref CrossX1, ref CrossY1) &&
                    (ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, Crossx1, Crossy1) ||
                     ChkPointAngle(targetshape.Pt1.X, targetshape.Pt1.Y, targetshape.Pt2.X, targetshape.Pt2.Y, targetshape.Pt3.X, targetshape.Pt3.Y, CrossX1, CrossY1)))
                {
                    return true;
                }
            }
            // An arc that crosses neither edge lies wholly inside or wholly outside the band; its
            // start point tells which.
            double TargetDist = JgMath.CulcDist(cX, Cy, targetshape.Pt1.X, targetshape.Pt1.Y, true);
            // Example: Radius 10, tool size 2 and a target start point at distance 9.5 give true;
            // at distance 12 they give false.
            return TargetDist <= Radius + ProjectMng.ToolSize / 2 && TargetDist >= Radius - ProjectMng.ToolSize / 2;
        }

        /// <summary>
        /// オフセット楕円と楕円 グループ外警告チェック
        /// </summary>
        /// <param name="chkshape">チェック図形 xml</param>
        /// <param name="targetshape">対象図形 xml</param>
        private bool WarningOffsetllipseAndellipseOtherGrp(JgShape chkshape, JgShape targetshape)
        {
            // The checked ellipse is a circle around ToolOffsetPt3 through ToolOffsetPt1; the
            // target is the circle on the diameter Pt1-Pt2, as in the siblings. The target's points
            // lie from |d - Radius5| to d + Radius5 from the checked centre, d being the distance of
            // the centres, and it meets the band when that range overlaps Radius +- half the tool.
            double Radius = JgMath.CulcDist(chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, chkshape.ToolOffsetPt1.X, chkshape.ToolOffsetPt1.Y, true);
            // The target centre is the midpoint of Pt1 and Pt2, and Radius5 is half their
            // distance, as in the other ellipse checks.
            double Pt2Tempx = (targetshape.Pt1.X + targetshape.Pt2.X) / 2;
            double Pt2Tempy = (targetshape.Pt1.Y + targetshape.Pt2.Y) / 2;
            double Radius5 = JgMath.CulcDist(Pt2Tempx, Pt2Tempy, targetshape.Pt1.X, targetshape.Pt1.Y, true);
            double d = JgMath.CulcDist(chkshape.ToolOffsetPt3.X, chkshape.ToolOffsetPt3.Y, Pt2Tempx, Pt2Tempy, true);
            // Example: Radius 10 and tool size 2 give the band [9, 11]. A target with Radius5 3 at
            // d 5 spans [2, 8] and misses; at d 7 it spans [4, 10] and overlaps. Math.Abs keeps
            // the near distance right when the checked centre lies inside the target.
            return System.Math.Abs(d - Radius5) <= Radius + ProjectMng.ToolSize / 2 && d + Radius5 >= Radius - ProjectMng.ToolSize / 2;
        }
        #endregion

        #region 角度と線分の判定
        // Angles are degrees around a centre in [0, 360), from CulcRadian and AngleCnv. Clockwise
        // is the sense of GetArcIsClockWise: on the canvas (y down) the angle grows along a
        // clockwise arc. An arc is given as start, end, middle, the order of Pt1, Pt2, Pt3 and of
        // the outputs of CulcOffsetPointArc.

        /// <summary>
        /// 中心から見た点の角度
        /// </summary>
        private static double AngleAroundCenter(double cx, double cy, double x, double y)
        {
            double deg;
            // Combines the three steps used across this class: the angle of the ray from (cx, cy)
            // in radians, then in degrees, then AngleCnv. This way every angle handed to
            // CheckAreaAngle is normalised the same way.
            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, x, y)), out deg);
            return deg;
        }

        /// <summary>
        /// 始点・終点・中点の角度から回転方向を求める
        /// </summary>
        /// <returns>true (clockwise) when the middle lies on the sweep by which the angle grows from start to end</returns>
        internal static bool GetClockWise(double degStart, double degEnd, double degMiddle)
        {
            // Passing true asks whether the middle angle lies on the growing sweep from start to
            // end. Example: start 350, end 20, middle 5: growing from 350 passes 0 on the way to
            // 20 and meets 5, so the result is true; with middle 180 it is false.
            return CheckAreaAngle(degStart, degEnd, true, degMiddle);
        }

        /// <summary>
        /// 点が円弧の角度範囲内か判定する
        /// </summary>
        /// <returns>true when (x, y), seen from (cx, cy), lies on the sweep from degStart to degEnd</returns>
        internal static bool CheckAngleLineAndArc(double cx, double cy, double x, double y, double degStart, double degEnd, bool isClockWise)
        {
            // Only the point's angle from the given centre is used, so a point at any distance
            // along a ray inside the sweep passes; distance tests are left to the callers, as the
            // TempK checks do.
            return CheckAreaAngle(degStart, degEnd, isClockWise, AngleAroundCenter(cx, cy, x, y));
        }

        /// <summary>
        /// 点が3点円弧の角度範囲内か判定する
        /// </summary>
        /// <returns>true when (x, y), seen from the arc's centre, lies on the sweep of the arc p1 (start), p2 (end), p3 (middle)</returns>
        internal static bool ChkPointAngle(double p1x, double p1y, double p2x, double p2y, double p3x, double p3y, double x, double y)
        {
            double cx = 0, cy = 0;
            // Points on one line, or two alike, make no arc and nothing lies on its sweep.
            if (!JgMath.CenterFrom3pt(p1x, p1y, p2x, p2y, p3x, p3y, ref cx, ref cy)) return false;
            // Start and end angles come from p1 and p2; p3 only decides the sense, so the sweep
            // runs from p1 to p2 by the way that passes p3.
            double degStart = AngleAroundCenter(cx, cy, p1x, p1y);
            double degEnd = AngleAroundCenter(cx, cy, p2x, p2y);
            return CheckAngleLineAndArc(cx, cy, x, y, degStart, degEnd, GetClockWise(degStart, degEnd, AngleAroundCenter(cx, cy, p3x, p3y)));
        }

        /// <summary>
        /// 同一円上の2円弧の角度範囲が重なるか判定する
        /// </summary>
        /// <returns>true when the arcs a and b (start, end, middle each) on one circle around (cx, cy) share a part, an end included</returns>
        internal static bool ChkArcAndArcAngle(double a1x, double a1y, double a2x, double a2y, double a3x, double a3y,
            double b1x, double b1y, double b2x, double b2y, double b3x, double b3y, double cx, double cy)
        {
            // All four ends are measured from the one centre given, which callers pass as the
            // shared centre of both arcs; the middle points only fix each arc's sense.
            double aStart = AngleAroundCenter(cx, cy, a1x, a1y);
            double aEnd = AngleAroundCenter(cx, cy, a2x, a2y);
            double bStart = AngleAroundCenter(cx, cy, b1x, b1y);
            double bEnd = AngleAroundCenter(cx, cy, b2x, b2y);
            // Example: a from 10 to 50 and b from 40 to 80, both growing: aEnd 50 lies on b, so
            // the result is true. With a from 10 to 30, no end lies on the other arc and the
            // result is false. With a from 0 to 100, both ends of b lie on a and the last two
            // tests catch it.
            bool aClockWise = GetClockWise(aStart, aEnd, AngleAroundCenter(cx, cy, a3x, a3y));
            bool bClockWise = GetClockWise(bStart, bEnd, AngleAroundCenter(cx, cy, b3x, b3y));
            // Overlapping sweeps always put an end of one on the other.
            return CheckAreaAngle(bStart, bEnd, bClockWise, aStart) || CheckAreaAngle(bStart, bEnd, bClockWise, aEnd) ||
                   CheckAreaAngle(aStart, aEnd, aClockWise, bStart) || CheckAreaAngle(aStart, aEnd, aClockWise, bEnd);
        }

        /// <summary>
        /// 点が線分上にあるか判定する
        /// </summary>
        /// <returns>true when (px, py) lies on the segment (x1, y1)-(x2, y2), ends included, within 0.001</returns>
        internal static bool WarningChkIsCrossLines(double x1, double y1, double x2, double y2, double px, double py)
        {
            // The margin takes in crossings computed against the whole line, and points rounded to
            // 3 decimals (up to 0.0007 off); a point beside the line or past an end is off it.
            const double margin = 0.001;
            // The point is projected onto the segment's direction: along is its distance from (x1,
            // y1) towards (x2, y2), and across is its signed distance from the line.
            double dx = x2 - x1;
            double dy = y2 - y1;
            double length = System.Math.Sqrt(dx * dx + dy * dy);
            // A zero-length segment is a single point, so the test becomes the distance to (x1,
            // y1), which also avoids dividing by a zero length below.
            if (length == 0) return JgMath.CulcDist(x1, y1, px, py, false) <= margin;
            double along = ((px - x1) * dx + (py - y1) * dy) / length;
            double across = ((px - x1) * dy - (py - y1) * dx) / length;
            // Example: for segment (0,0)-(10,0) and point (5, 0.0005), along is 5 and across is
            // -0.0005, so the point is on it; for point (10.002, 0), along 10.002 is past 10.001,
            // so it is off.
            return System.Math.Abs(across) <= margin && -margin <= along && along <= length + margin;
        }
        #endregion
    }
}
