/*
 * Builds tool-offset connector shapes between neighbouring shapes, tests and chooses crossing
 * points of arcs and lines by their angles around an arc center, deletes shapes from the main and
 * support lists with undo records, and prepares copies of imported lines and arcs for automatic
 * connection. Angles are handled in degrees normalized to [0, 360) by AngleCnv, then either tested
 * against an arc's sweep by CheckAreaAngle or ordered by OriginalCrossPoint2ArcAngleStartSelect.
 * Deletion runs from DeleteSelectedShapes, DeleteShape or DeleteShapeByIndex into DeleteOneShape.
 * DeleteOneShape marks neighbours edited, pushes undo operations, cuts the connections, removes
 * canvas paths and finally removes the shape from its list. jgShapeList, jgSupportShapeList,
 * JgShapeListSupplement and the import list are shared class state that these methods read and
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;
using System.Windows;

namespace fenvovo
{
    // シェイプの管理
    partial class JGShapeMng
    {
        /// <summary>
        /// 工具オフセット用の形状を作成し指定形状の前後に挿入する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="currentShape"></param>
        /// <param name="nextShape"></param>
        /// <param name="IsStart"></param>
        private void ToolOffsetCreateSupplementShape(ShapeType type, JgShape currentShape, JgShape nextShape, bool IsStart)
        {
            // Set first because its value is passed to RegistNewShapeByCoordinate below, so the
            // connector is registered with this connection flag already true.
            currentShape.IsConnectEndSide = true;

            // The position passed is the one just after currentShape; if currentShape is not in
            // jgShapeList, IndexOf gives -1 and the index becomes 0.
            int index = jgShapeList.IndexOf(currentShape) + 1;
            // All three raw points start at currentShape's end point, so the connector has zero
            // length in raw coordinates; only its tool-offset points set below differ.
            JgShape tmpShape
                = RegistNewShapeByCoordinate(
                                                type,
                                                currentShape.Pt2.X, currentShape.Pt2.Y, currentShape.Pt2.Z, currentShape.Pt2.R, null,
                                                currentShape.Pt2.X, currentShape.Pt2.Y, currentShape.Pt2.Z, currentShape.Pt2.R, null,
                                                currentShape.Pt2.X, currentShape.Pt2.Y, currentShape.Pt2.Z, currentShape.Pt2.R, null,
                                                currentShape.IsConnectEndSide, nextShape.IsConnectStartSide, AppSettings.ActiveLayer, index, false);


            // The offset kind is taken from the shape type by a plain enum cast, so it depends on
            // ShapeType and ShapeOffsetType sharing underlying values.
            tmpShape.ShapeOffsetType = (ShapeOffsetType)tmpShape.ShapeType;
            // Only line and arc are handled; for any other type the registered shape keeps its
            // copied points and is not added to JgShapeListSupplement.
            switch (type)
            {
                case ShapeType.line:
                    // The connector spans the gap between the offsets: it starts where
                    // currentShape's offset ends and ends where nextShape's offset begins.
                    tmpShape.ToolOffsetPt1.X = currentShape.ToolOffsetPt2.X;
                    tmpShape.ToolOffsetPt1.Y = currentShape.ToolOffsetPt2.Y;
                    tmpShape.ToolOffsetPt2.X = nextShape.ToolOffsetPt1.X;
                    tmpShape.ToolOffsetPt2.Y = nextShape.ToolOffsetPt1.Y;
                    // A line connector does not use its middle point; (0, 0) is stored.
                    tmpShape.ToolOffsetPt3.X = 0;
                    tmpShape.ToolOffsetPt3.Y = 0;
                    tmpShape.IsToolOffset = true;
                    tmpShape.IsToolOffsetStatus = ToolOffsetStatus.create;
                    // ToolOffsetConnect is always called for currentShape with the connector, and
                    // for the connector with nextShape only when IsStart is false.
                    ToolOffsetConnect(currentShape, tmpShape);
                    if (!IsStart)
                    {
                        ToolOffsetConnect(tmpShape, nextShape);
                    }
                    // Recorded in JgShapeListSupplement in addition to being registered by
                    // RegistNewShapeByCoordinate.
                    this.JgShapeListSupplement.Add(tmpShape);
                    break;

                case ShapeType.arc:
                    {
                        #region 始点側のToolOffsetPt3の計算
                        {
                            // Same offset endpoints as the line case; only the middle point
                            // differs.
                            tmpShape.ToolOffsetPt1.X = currentShape.ToolOffsetPt2.X;
                            tmpShape.ToolOffsetPt1.Y = currentShape.ToolOffsetPt2.Y;
                            tmpShape.ToolOffsetPt2.X = nextShape.ToolOffsetPt1.X;
                            tmpShape.ToolOffsetPt2.Y = nextShape.ToolOffsetPt1.Y;

                            // The middle goes on the short arc around the corner: the sweep runs
                            // clockwise (in the sense of GetArcIsClockWise) when the offset end lies
                            // left of the line from the corner to the offset start.
                            bool isClock = JgMath.PointLineRelation(tmpShape.ToolOffsetPt2.X, tmpShape.ToolOffsetPt2.Y,
                                                                        currentShape.Pt2.X, currentShape.Pt2.Y,
                                                                        tmpShape.ToolOffsetPt1.X, tmpShape.ToolOffsetPt1.Y) == JgMath.ptlinepos.left;

                            // newPx and newPy receive the arc point computed from the offset
                            // start, the offset end and the corner currentShape.Pt2. That point
                            // becomes the connector's ToolOffsetPt3.
                            double newPx = 0.0f;
                            double newPy = 0.0f;
                            JgMath.CulcArcPointFrom3Pt(tmpShape.ToolOffsetPt1.X, tmpShape.ToolOffsetPt1.Y,
                                                            tmpShape.ToolOffsetPt2.X, tmpShape.ToolOffsetPt2.Y,
                                                            currentShape.Pt2.X, currentShape.Pt2.Y,
                                                            isClock, ref newPx, ref newPy);

                            tmpShape.ToolOffsetPt3.X = newPx;
                            tmpShape.ToolOffsetPt3.Y = newPy;
                            tmpShape.IsToolOffset = true;
                            tmpShape.IsToolOffsetStatus = ToolOffsetStatus.create;
                            // Same connection rule as the line case: the link to nextShape is made
                            // only when IsStart is false.
                            ToolOffsetConnect(currentShape, tmpShape);
                            if (!IsStart)
                            {
                                ToolOffsetConnect(tmpShape, nextShape);
                            }
                            // Added before the neighbour checks, so an early break below still
                            // leaves the connector in the list.
                            this.JgShapeListSupplement.Add(tmpShape);

                            // Shared by both neighbour checks; each check overwrites them through
                            // GetArcCenterPoint before use.
                            double centerX = 0.0f;
                            double centerY = 0.0f;

                            // Neighbours that are connectors themselves (status create) are
                            // skipped. For the others, the offset middle point ToolOffsetPt3 is
                            // tested and corrected when the test fails.
                            if (currentShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                            {
                                if (currentShape.ShapeOffsetType == ShapeOffsetType.arc)
                                {
                                    // If the center cannot be found, this break leaves the whole
                                    // switch, so the nextShape check below is skipped as well.
                                    if (!currentShape.GetArcCenterPoint(ref centerX, ref centerY, false))
                                    {
                                        DebugMng.DPRINTF("err CurrentShape is Point", true);
                                        break;
                                    }
                                    // JudgmentArcPointLocation returns false when ToolOffsetPt3
                                    // fails its angle check or the shape already carries
                                    // IsArcPointMove. UpdateToolOffsetArcPoint is then called with
                                    // the center.
                                    if (!JudgmentArcPointLocation(centerX, centerY, currentShape))
                                    {
                                        currentShape.UpdateToolOffsetArcPoint(centerX, centerY);
                                    }
                                }
                                else if ((currentShape.ShapeOffsetType == ShapeOffsetType.line) && (currentShape.ShapeType == ShapeType.arc))
                                {//ライン生成工具オフセットの延長形状の始点が円弧の場合、工具オフセットの生成点が逆方向になることがある
                                    // For a raw arc with a line-type offset, a failed check moves
                                    // Pt3 to the midpoint of the offset segment. For example,
                                    // offset points (0, 0) and (10, 4) give (5, 2).
                                    if (!JudgmentLineTypeArcPointLocation(currentShape))
                                    {
                                        currentShape.ToolOffsetPt3.X = (currentShape.ToolOffsetPt1.X + currentShape.ToolOffsetPt2.X) / 2.0f;
                                        currentShape.ToolOffsetPt3.Y = (currentShape.ToolOffsetPt1.Y + currentShape.ToolOffsetPt2.Y) / 2.0f;
                                    }
                                }
                            }

                            // Mirrors the currentShape check, applied to the shape after the
                            // connector.
                            if (nextShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                            {
                                if (nextShape.ShapeOffsetType == ShapeOffsetType.arc)
                                {
                                    // Here the break only skips what is left of this case; the
                                    // connector is already registered and listed.
                                    if (!nextShape.GetArcCenterPoint(ref centerX, ref centerY, false))
                                    {
                                        DebugMng.DPRINTF("err nextShapeShape is Point", true);
                                        break;
                                    }
                                    if (!JudgmentArcPointLocation(centerX, centerY, nextShape))
                                    {
                                        nextShape.UpdateToolOffsetArcPoint(centerX, centerY);
                                    }
                                }
                                else if (nextShape.ShapeOffsetType == ShapeOffsetType.line && nextShape.ShapeType == ShapeType.arc)
                                {//ライン生成工具オフセットの延長形状の始点が円弧の場合、工具オフセットの生成点が逆方向になることがある
                                    // Same midpoint rule as for currentShape: offset points (2, 2)
                                    // and (6, 8) give (4, 5).
                                    if (!JudgmentLineTypeArcPointLocation(nextShape))
                                    {
                                        nextShape.ToolOffsetPt3.X = (nextShape.ToolOffsetPt1.X + nextShape.ToolOffsetPt2.X) / 2.0f;
                                        nextShape.ToolOffsetPt3.Y = (nextShape.ToolOffsetPt1.Y + nextShape.ToolOffsetPt2.Y) / 2.0f;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// 工具オフセット付き生データ形状の交点計算
        /// </summary>
        /// <param name="currentShape">Normal</param>
        /// <param name="nextShape">Normal</param>
        /// <returns></returns>
        private bool OriginalCrossPointArcAndArc(JgShape currentShape, JgShape nextShape)
        {
            // Returns true only when the two raw circles cross at two distinct points after
            // rounding to 0.001 and both points lie on the sweep of each arc. The pair must also
            // not be just currentShape's own start and end points. Any other outcome returns
            // false.
            double tmpX1 = 0.0f;
            double tmpX2 = 0.0f;
            double tmpY1 = 0.0f;
            double tmpY2 = 0.0f;
            double cx1 = 0.0f;
            double cy1 = 0.0f;
            double cx2 = 0.0f;
            double cy2 = 0.0f;
            double r1 = 0.0f;
            double r2 = 0.0f;
            double degStart = 0.0f;
            double degEnd = 0.0f;
            double deg1 = 0.0f;
            double deg2 = 0.0f;
            // 交点計算
            bool IsRet = false;
            // Called with false, matching the Pt1 and Pt2 angles used below, while the
            // ToolOffsetSpecial methods pass true together with ToolOffsetPt angles.
            if (!currentShape.GetArcCenterPoint(ref cx1, ref cy1, false))
            {
                DebugMng.DPRINTF("err CurrentShape is Point[OriginalCrossPointArcAndArc]", true);
                return (false);
            }
            if (!nextShape.GetArcCenterPoint(ref cx2, ref cy2, false))
            {
                DebugMng.DPRINTF("err nextShape is Point[OriginalCrossPointArcAndArc]", true);
                return (false);
            }
            r1 = currentShape.GetRadius(false);
            r2 = nextShape.GetRadius(false);
            // Only currentShape's direction is read here; the variable is reused for nextShape
            // before the second range test.
            System.Boolean isClockWise_Current = currentShape.GetArcIsClockWise(false);
            // Crossing points of the full circles; whether they lie on the arcs is tested
            // afterwards.
            IsRet = JgMath.CulcCrossPointArcAndArc(cx1, cy1, cx2, cy2, r1, r2, ref tmpX1, ref tmpY1, ref tmpX2, ref tmpY2);

            // 変化した交点は現在の形状の範囲内か基準座標より180°以内か
            //→入力された交点でドリルパスの始点、終点を判定させるものなので↑の判定条件は除外する
            //→ドリルパスの始点、終点が入力した交点座標と現状の形状の交点座標と一致しているか否かを判定するのみ

            if (IsRet)//交点が存在するかのチェック
            {
                // From here IsRet holds the running result of the two range tests.
                IsRet = false;
                // Math.Round to three places rounds to the nearest value rather than cutting
                // digits, so 1.23456 becomes 1.235. The equality tests below then work at 0.001
                // resolution.
                tmpX1 = System.Math.Round(tmpX1, 3);   //データ切り捨て
                tmpY1 = System.Math.Round(tmpY1, 3);   //データ切り捨て
                tmpX2 = System.Math.Round(tmpX2, 3);   //データ切り捨て
                tmpY2 = System.Math.Round(tmpY2, 3);   //データ切り捨て
                // Two rounded points that coincide mean the circles touch at one point, and this
                // counts as no crossing. For example, (5, 0.0001) and (5, -0.0001) both round to
                // (5, 0).
                if ((tmpX1 == tmpX2) && (tmpY1 == tmpY2))
                {
                    return false;
                }

                //交点が形状①の判定
                {
                    // Each angle is the direction from the center in degrees, normalized by
                    // AngleCnv to [0, 360), which is the form CheckAreaAngle expects.
                    degStart = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx1, cy1, currentShape.Pt1.X, currentShape.Pt1.Y));
                    AngleCnv(degStart, out degStart);
                    degEnd = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx1, cy1, currentShape.Pt2.X, currentShape.Pt2.Y));
                    AngleCnv(degEnd, out degEnd);
                    deg1 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx1, cy1, tmpX1, tmpY1));
                    AngleCnv(deg1, out deg1);
                    deg2 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx1, cy1, tmpX2, tmpY2));
                    AngleCnv(deg2, out deg2);
                    // Both points must lie on currentShape's sweep; one point on the arc is not
                    // enough.
                    if (CheckAreaAngle(degStart, degEnd, isClockWise_Current, deg1) && CheckAreaAngle(degStart, degEnd, isClockWise_Current, deg2))
                    {
                        IsRet = true;
                    }
                }

                //交点が形状②の判定
                if (IsRet)
                {
                    IsRet = false;
                    // The direction variable is reused for nextShape, and the angles are taken
                    // around nextShape's center.
                    isClockWise_Current = nextShape.GetArcIsClockWise(false);
                    degStart = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx2, cy2, nextShape.Pt1.X, nextShape.Pt1.Y));
                    AngleCnv(degStart, out degStart);
                    degEnd = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx2, cy2, nextShape.Pt2.X, nextShape.Pt2.Y));
                    AngleCnv(degEnd, out degEnd);
                    deg1 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx2, cy2, tmpX1, tmpY1));
                    AngleCnv(deg1, out deg1);
                    deg2 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx2, cy2, tmpX2, tmpY2));
                    AngleCnv(deg2, out deg2);
                    if (CheckAreaAngle(degStart, degEnd, isClockWise_Current, deg1) && CheckAreaAngle(degStart, degEnd, isClockWise_Current, deg2))
                    {
                        // 交点が現在形状の始点終点と異なるか
                        // 始点終点が同期する場合、このソース内に交点を修正する処理が無いためここでは修正しない
                        // そのため次の処理で修正する
                        if (((currentShape.Pt1.X == tmpX1) && (currentShape.Pt1.Y == tmpY1) && (currentShape.Pt2.X == tmpX2) && (currentShape.Pt2.Y == tmpY2)) ||
                            ((currentShape.Pt1.X == tmpX2) && (currentShape.Pt1.Y == tmpY2) && (currentShape.Pt2.X == tmpX1) && (currentShape.Pt2.Y == tmpY1)))
                        {
                            return (false);
                        }
                        else
                        {
                            // Any other pair, including one that shares only one endpoint with
                            // currentShape, is reported as a crossing. The comparison above is
                            // exact against unrounded points, so it matches only coordinates that
                            // already agree to 0.001.
                            return (true);
                        }
                    }
                }
            }
            // Reached when the circles do not meet or a point falls outside either arc's sweep.
            return false;

        }
        /// <summary>
        /// 工具オフセット付き生データ形状の交点計算
        /// </summary>
        /// <param name="arcShape">Normal</param>
        /// <param name="lineShape">Normal</param>
        /// <returns></returns>
        private bool OriginalCrossPointArcAndLine(JgShape arcShape, JgShape lineShape)
        {
            // Same test as OriginalCrossPointArcAndArc for an arc and a line. The two distinct
            // rounded crossing points must both pass WarningChkIsCrossLines against the line's Pt1
            // and Pt2 and both lie on the arc's sweep. They must also not be exactly the line's
            // own two endpoints.
            double tmpX1 = 0.0f;
            double tmpX2 = 0.0f;
            double tmpY1 = 0.0f;
            double tmpY2 = 0.0f;
            double degStart = 0.0f;
            double degEnd = 0.0f;
            double deg1 = 0.0f;
            double deg2 = 0.0f;
            double cx = 0.0f;
            double cy = 0.0f;
            double r = 0.0f;
            // 交点計算
            bool IsRet = false;
            if (!arcShape.GetArcCenterPoint(ref cx, ref cy, false))
            {
                DebugMng.DPRINTF("err CurrentShape is Point[OriginalCrossPointArcAndLine]", true);
                return (false);
            }
            r = arcShape.GetRadius(false);
            System.Boolean isClockWise_Current = arcShape.GetArcIsClockWise(false);
            // The line is given by its two raw endpoints and the arc by its raw center and radius.
            IsRet = JgMath.CulcCrossPointLineAndArc(lineShape.Pt1.X, lineShape.Pt1.Y, lineShape.Pt2.X, lineShape.Pt2.Y,
                                                       cx, cy, r, ref tmpX1, ref tmpY1, ref tmpX2, ref tmpY2);
            // 変化した交点は現在の形状の範囲内か基準座標より180°以内か
            //→入力された交点でラインパスの始点、終点を判定させるものなので↑の判定条件は除外する
            //→ラインパスの始点、終点が入力した交点座標と現状の形状の交点座標と一致しているか否かを判定するのみ


            if (IsRet)//交点が存在するかのチェック
            {

                // Rounded to 0.001 as in the arc and arc case.
                tmpX1 = System.Math.Round(tmpX1, 3);   //データ切り捨て
                tmpY1 = System.Math.Round(tmpY1, 3);   //データ切り捨て
                tmpX2 = System.Math.Round(tmpX2, 3);   //データ切り捨て
                tmpY2 = System.Math.Round(tmpY2, 3);   //データ切り捨て
                // A single touching point counts as no crossing.
                if ((tmpX1 == tmpX2) && (tmpY1 == tmpY2))
                {
                    return false;
                }

                // Each crossing point is checked separately with WarningChkIsCrossLines against
                // the line's two endpoints, and both results must be true.
                bool currentLineList = WarningChkIsCrossLines(lineShape.Pt1.X, lineShape.Pt1.Y, lineShape.Pt2.X, lineShape.Pt2.Y, tmpX1, tmpY1);
                bool nextLineList = WarningChkIsCrossLines(lineShape.Pt1.X, lineShape.Pt1.Y, lineShape.Pt2.X, lineShape.Pt2.Y, tmpX2, tmpY2);

                if (currentLineList && nextLineList)
                {
                    //交点が形状①の判定
                    degStart = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, arcShape.Pt1.X, arcShape.Pt1.Y));
                    AngleCnv(degStart, out degStart);
                    degEnd = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, arcShape.Pt2.X, arcShape.Pt2.Y));
                    AngleCnv(degEnd, out degEnd);
                    deg1 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, tmpX1, tmpY1));
                    AngleCnv(deg1, out deg1);
                    deg2 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, tmpX2, tmpY2));
                    AngleCnv(deg2, out deg2);
                    // Both points must lie on the arc's sweep from its raw start to its raw end.
                    if (CheckAreaAngle(degStart, degEnd, isClockWise_Current, deg1) && CheckAreaAngle(degStart, degEnd, isClockWise_Current, deg2))
                    {
                        // 交点が現在形状の始点終点と異なるか
                        // 始点終点が同期する場合、このソース内に交点を修正する処理が無いためここでは修正しない
                        // そのため次の処理で修正する
                        if (((lineShape.Pt1.X == tmpX1) && (lineShape.Pt1.Y == tmpY1) && (lineShape.Pt2.X == tmpX2) && (lineShape.Pt2.Y == tmpY2)) ||
                            ((lineShape.Pt1.X == tmpX2) && (lineShape.Pt1.Y == tmpY2) && (lineShape.Pt2.X == tmpX1) && (lineShape.Pt2.Y == tmpY1)))
                        {
                            return (false);
                        }
                        else
                        {
                            // Unlike the arc and arc case, the endpoint comparison here is made
                            // against lineShape, not the arc.
                            return (true);
                        }
                    }
                }
            }
            return false;

        }
        /// <summary>
        /// 工具オフセット生データ形状ツールオフセット算出記録(Arc)
        /// </summary>
        /// <param name="currentShape"></param>
        /// <param name="nextShape"></param>
        /// <param name="ox1"></param>
        /// <param name="oy1"></param>
        /// <param name="ox2"></param>
        /// <param name="oy2"></param>
        /// <param name="IsStart"></param>
        private System.Windows.Point ToolOffsetSpecialArcAndArc(JgShape currentShape, JgShape nextShape, double ox1, double oy1, double ox2, double oy2, bool IsStart = false)
        {
            // Chooses which of two candidate points becomes the result on currentShape's offset
            // arc, from the angles of the offset start and end around the offset center. When
            // IsStart is set and the chosen candidate fails ChkPointAngle on nextShape's three
            // offset points, ToolOffsetJudgeOffset decides instead.
            double cx = 0;
            double cy = 0;
            double degStart = 0;
            double degEnd = 0;
            double degStr1 = 0;
            double degStr2 = 0;
            System.Boolean isClockWise_Current;
            // The fallback is the unrounded first candidate, returned unchanged when the center
            // cannot be found.
            System.Windows.Point tPt = new System.Windows.Point();
            tPt.X = ox1;
            tPt.Y = oy1;
            // Candidates are rounded to 0.001 before the angle and point tests, and a candidate
            // taken directly is returned rounded.
            ox1 = System.Math.Round(ox1, 3);
            oy1 = System.Math.Round(oy1, 3);
            ox2 = System.Math.Round(ox2, 3);
            oy2 = System.Math.Round(oy2, 3);
            // 中心点取得
            if (!currentShape.GetArcCenterPoint(ref cx, ref cy, true))
            {
                DebugMng.DPRINTF("err CurrentShape is Point[ToolOffsetSpecialArcAndArc]", true);
                return tPt;
            }
            // 時計回りを取得
            isClockWise_Current = currentShape.GetArcIsClockWise(true);
            // Start and end angles are those of the offset points, not the raw ones, to match the
            // offset center.
            degStart = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, currentShape.ToolOffsetPt1.X, currentShape.ToolOffsetPt1.Y));
            AngleCnv(degStart, out degStart);
            degEnd = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, currentShape.ToolOffsetPt2.X, currentShape.ToolOffsetPt2.Y));
            AngleCnv(degEnd, out degEnd);
            degStr1 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, ox1, oy1));
            AngleCnv(degStr1, out degStr1);
            degStr2 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, ox2, oy2));
            AngleCnv(degStr2, out degStr2);
            // True selects candidate 1 and false selects candidate 2; the angle rules are in
            // OriginalCrossPoint2ArcAngleStartSelect.
            if (OriginalCrossPoint2ArcAngleStartSelect(degStart, degEnd, isClockWise_Current, degStr1, degStr2))
            {
                // 修正対象相手が工具オフセット生成済み座標点と一致する場合はその座標点を採用する
                if (IsStart && !ChkPointAngle(nextShape.ToolOffsetPt1.X, nextShape.ToolOffsetPt1.Y, nextShape.ToolOffsetPt2.X, nextShape.ToolOffsetPt2.Y, nextShape.ToolOffsetPt3.X, nextShape.ToolOffsetPt3.Y, ox1, oy1))
                {
                    // ToolOffsetJudgeOffset receives both candidates and currentShape's raw end
                    // point, so its result need not be candidate 1.
                    tPt = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, ox1, oy1, ox2, oy2);
                }
                else
                {
                    tPt.X = ox1;
                    tPt.Y = oy1;
                }
            }
            else
            {
                // Same fallback as above, tested with candidate 2 because the angle rule chose it.
                if (IsStart && !ChkPointAngle(nextShape.ToolOffsetPt1.X, nextShape.ToolOffsetPt1.Y, nextShape.ToolOffsetPt2.X, nextShape.ToolOffsetPt2.Y, nextShape.ToolOffsetPt3.X, nextShape.ToolOffsetPt3.Y, ox2, oy2))
                {
                    tPt = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, ox1, oy1, ox2, oy2);
                }
                else
                {
                    tPt.X = ox2;
                    tPt.Y = oy2;
                }
            }
            // If the result is currentShape's offset start, compared at 0.001, the offset end
            // ToolOffsetPt2 is returned instead. For example, a result of (1.0004, 2) against a
            // start of (1, 2) is replaced.
            if ((Math.Round(tPt.X, 3) == Math.Round(currentShape.ToolOffsetPt1.X, 3)) && Math.Round(tPt.Y, 3) == Math.Round(currentShape.ToolOffsetPt1.Y, 3))
            {
                tPt.X = currentShape.ToolOffsetPt2.X;
                tPt.Y = currentShape.ToolOffsetPt2.Y;
            }
            return tPt;
        }
        /// <summary>
        /// 工具オフセット生データ形状に対しての工具オフセット算出記録(Line)
        /// </summary>
        /// <param name="arcShape"></param>
        /// <param name="lineShape"></param>
        /// <param name="ox1"></param>
        /// <param name="oy1"></param>
        /// <param name="ox2"></param>
        /// <param name="oy2"></param>
        /// <returns></returns>
        private System.Windows.Point ToolOffsetSpecialArcAndLine(JgShape arcShape, JgShape lineShape, double ox1, double oy1, double ox2, double oy2, bool IsStart = false)
        {
            // Same angle-based choice as ToolOffsetSpecialArcAndArc for an arc meeting a line, but
            // with no ChkPointAngle fallback and no offset-start replacement. The chosen rounded
            // candidate is returned directly.
            double cx = 0;
            double cy = 0;
            double degStart = 0;
            double degEnd;
            double degStr1 = 0;
            double degStr2 = 0;
            System.Boolean isClockWise_arc;
            System.Windows.Point tPt = new System.Windows.Point();
            tPt.X = ox1;
            tPt.Y = oy1;
            ox1 = System.Math.Round(ox1, 3);
            oy1 = System.Math.Round(oy1, 3);
            ox2 = System.Math.Round(ox2, 3);
            oy2 = System.Math.Round(oy2, 3);

            // 中心点取得
            if (!arcShape.GetArcCenterPoint(ref cx, ref cy, true))
            {
                // Returns the unrounded first candidate when the offset center cannot be found.
                DebugMng.DPRINTF("err CurrentShape is Point", true);
                return tPt;
            }
            // 時計回りを取得
            isClockWise_arc = arcShape.GetArcIsClockWise(true);
            degStart = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, arcShape.ToolOffsetPt1.X, arcShape.ToolOffsetPt1.Y));
            AngleCnv(degStart, out degStart);
            degEnd = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, arcShape.ToolOffsetPt2.X, arcShape.ToolOffsetPt2.Y));
            AngleCnv(degEnd, out degEnd);
            degStr1 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, ox1, oy1));
            AngleCnv(degStr1, out degStr1);
            degStr2 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, ox2, oy2));
            AngleCnv(degStr2, out degStr2);
            // True takes candidate 1 and false takes candidate 2.
            if (OriginalCrossPoint2ArcAngleStartSelect(degStart, degEnd, isClockWise_arc, degStr1, degStr2))
            {
                tPt.X = ox1;
                tPt.Y = oy1;
            }
            else
            {
                tPt.X = ox2;
                tPt.Y = oy2;
            }
            return tPt;
        }
        /// <summary>
        /// 円弧に対する工具オフセット２交点算出設定
        /// </summary>
        /// <param name="deg_start"></param>
        /// <param name="deg_end"></param>
        /// <param name="isClockWise"></param>
        /// <param name="deg_o1"></param>
        /// <param name="deg_o2"></param>
        /// <returns></returns>
        private bool OriginalCrossPoint2ArcAngleStartSelect(double deg_start, double deg_end,
                                        bool isClockWise, double deg_o1, double deg_o2)
        {
            // The default true is returned when none of the clockwise start-not-greater-than-end
            // tests below matches. For example, start 10, end 200 and candidates 50 and 100 match
            // none of them.
            bool RetFlg = true;
            // Returns true for candidate 1 and false for candidate 2; each branch takes the
            // smaller or larger angle depending on where the pair lies against the start and end.
            // Equal candidate angles always give true, because Min and Max then equal deg_o1.
            if (!isClockWise)
            {   //反時計
                // Example: start 30, end 120, candidates 50 and 100. The minimum 50 is at least
                // 30, so the smaller angle is taken and candidate 1 gives true.
                if (deg_end > deg_start)
                {//終点大
                    if (System.Math.Min(deg_o1, deg_o2) >= deg_start)
                    {//[始点〜360°]の範囲に存在
                        if (System.Math.Min(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                    else
                    {//[30°〜終点]の範囲に存在
                        // The smaller candidate is below the start here. For example, with start
                        // 30 and candidates 10 and 80, the larger angle 80 is taken.
                        if (System.Math.Max(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                }
                else
                {//終点小
                    // The sweep passes through 0 because the end is not above the start. Example:
                    // start 300, end 60, candidates 320 and 20. The minimum 20 is below 300 but
                    // the maximum 320 is not, so the next branch takes the larger angle.
                    if ((System.Math.Min(deg_o1, deg_o2) >= deg_start) && (System.Math.Min(deg_o1, deg_o2) <= 360.0))
                    {//[始点〜360°]の範囲に存在
                        if (System.Math.Min(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                    else if ((System.Math.Max(deg_o1, deg_o2) >= deg_start) && (System.Math.Max(deg_o1, deg_o2) <= 360.0))
                    {//[始点〜360°]の範囲に存在
                        if (System.Math.Max(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                    else
                    {//[3°〜終点]の範囲に存在
                        // Both candidates are below the start. For example, with start 300 and
                        // candidates 10 and 40, the smaller angle 10 is taken.
                        if (System.Math.Min(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                }
            }
            else
            {   //時計
                // Example: start 200, end 90, candidates 150 and 120. The maximum 150 is not above
                // 200, so the larger angle is taken; a maximum above the start makes the smaller
                // one win instead.
                if (deg_start > deg_end)
                {   //始点大
                    if (System.Math.Max(deg_o1, deg_o2) <= deg_start)
                    {//[始点〜30°]の範囲に存在
                        if (System.Math.Max(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                    else
                    {//[終点〜360°]の範囲に存在
                        if (System.Math.Min(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                }
                else
                {   //始点小
                    // The four tests run in order and the first match decides. With start 100, end
                    // 300: candidates 50 and 80 take the larger 80. Candidates 50 and 150 take the
                    // smaller 50. Candidates 150 and 320 take the larger 320 in the third test.
                    if (System.Math.Max(deg_o1, deg_o2) <= deg_start)
                    {//[終点〜30°]の範囲に存在
                        if (System.Math.Max(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                    else if (System.Math.Min(deg_o1, deg_o2) <= deg_start)
                    {//[終点〜30°]の範囲に存在
                        if (System.Math.Min(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                    else if (System.Math.Max(deg_o1, deg_o2) >= deg_end)
                    {//[終点〜30°]の範囲に存在
                        if (System.Math.Max(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                    else if (System.Math.Min(deg_o1, deg_o2) >= deg_end)
                    {//[終点〜30°]の範囲に存在
                        if (System.Math.Min(deg_o1, deg_o2) == deg_o1)
                        {
                            RetFlg = true;
                        }
                        else
                        {
                            RetFlg = false;
                        }
                    }
                }
            }
            return RetFlg;
        }

        /// <summary>
        /// 角度を0～360°に変換する
        /// </summary>
        /// <param name="deg">Degrees, for example the -180 to 180 of CulcRadian converted</param>
        /// <param name="ret">The same direction in [0, 360): -90 gives 270, 360 gives 0</param>
        internal static void AngleCnv(double deg, out double ret)
        {
            // The C# % operator keeps the dividend's sign, so -450 % 360 is -90, which the next
            // line lifts to 270; 725 gives 5.
            ret = deg % 360;
            if (ret < 0) ret += 360;
            // A tiny negative value plus 360 rounds to 360 itself, which is the direction of 0.
            if (ret >= 360) ret -= 360;
        }

        /// <summary>
        /// 角度が円弧の範囲内か判定する
        /// </summary>
        /// <returns>true when deg lies on the sweep from degStart to degEnd, both ends included</returns>
        internal static bool CheckAreaAngle(double degStart, double degEnd, bool isClockWise, double deg)
        {
            // Clockwise is the sense GetArcIsClockWise reports: on the canvas (y down) the angle
            // grows along a clockwise arc. So 350 to 10 clockwise passes 0, and 10 to 350
            // clockwise covers everything but the 20 degrees around 0.
            double sweep, offset;
            // Clockwise from 350 to 10 with deg 5: sweep is AngleCnv(-340) = 20 and offset is
            // AngleCnv(-345) = 15, so 15 <= 20 gives true. A deg of 30 gives offset 40 and false.
            AngleCnv(isClockWise ? degEnd - degStart : degStart - degEnd, out sweep);
            // Counterclockwise, both differences are taken the other way round. Start 10, end 350,
            // deg 0 gives sweep 20 and offset 10, so the result is true.
            AngleCnv(isClockWise ? deg - degStart : degStart - deg, out offset);
            // The margin keeps an end whose angle comes out a hair past it, or just below 360
            // instead of 0, on the arc.
            const double margin = 1e-7;
            return offset <= sweep + margin || 360 - offset <= margin;
        }

        /// <summary>
        /// Returns the index of the first shape in the connected run containing shape, walking
        /// backwards while each shape is joined on its start side and stopping at 0. For A, B, C
        /// with B and C joined at their starts, starting from C gives 0, and gives 1 if B is not
        /// joined. A shape absent from jgShapeList gives -1.
        /// </summary>
        private int GetPathStartIndex(JgShape shape)
        {
            List<JgShape> src_list = jgShapeList;
            int num = src_list.IndexOf(shape);

            int index = num;
            for (; 0 < index; --index)
            {
                if (!src_list[index].IsConnectStartSide)
                    break;
            }

            return index;
        }

        /// <summary>
        /// For A, B, C with A and B joined on their end sides, starting from A gives 2; the last
        /// shape's own flag is never read.
        /// </summary>
        private int GetPathEndIndex(JgShape shape)
        {
            List<JgShape> src_list = jgShapeList;
            int num = src_list.IndexOf(shape);

            int index = num;
            // Walks forwards while shapes are joined on their end side. If every shape up to the
            // end is joined, the walk stops at the last shape, so the result never exceeds
            // Count - 1. A missing shape starts at -1 and reads list[-1].
            for (; index < src_list.Count - 1; ++index)
            {
                if (!src_list[index].IsConnectEndSide)
                    break;
            }

            return index;
        }
        #region 
        /// <summary>
        /// 計算範囲内か？判定する
        /// </summary>
        /// <param name="cx">中心座標-X</param>
        /// <param name="cy">中心座標-Y</param>
        /// <param name="targetshape">形状</param>
        /// <returns>false：オフセット移動</returns>

        private bool JudgmentArcPointLocation(double cx, double cy, JgShape targetshape)
        {
            // Returns true when ToolOffsetPt3 passes CheckAngleLineAndArc against the offset start
            // and end angles around (cx, cy). A failure sets IsArcPointMove, and once that flag is
            // set the check is skipped and every later call returns false.
            bool flag = true;
            //工具オフセット交点移動時
            double degStart = 0.0f;
            double degEnd = 0.0f;

            // Angles of the offset start and end, normalized to [0, 360).
            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, targetshape.ToolOffsetPt1.X,
                                    targetshape.ToolOffsetPt1.Y)), out degStart);
            AngleCnv(JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, targetshape.ToolOffsetPt2.X,
                                        targetshape.ToolOffsetPt2.Y)), out degEnd);
            if (targetshape.IsArcPointMove || !CheckAngleLineAndArc(cx, cy,
                            targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y,
                            degStart, degEnd,
                            targetshape.GetArcIsClockWise(false)))
            {
                targetshape.IsArcPointMove = true;
                flag = false;
            }

            return flag;
        }
        /// <summary>
        /// Line-type counterpart of JudgmentArcPointLocation. ToolOffsetPt3 is tested with
        /// WarningChkIsCrossLines against the offset segment from ToolOffsetPt1 to ToolOffsetPt2,
        /// using the same sticky IsArcPointMove flag. In ToolOffsetCreateSupplementShape a false
        /// result moves Pt3 to the segment's midpoint.
        /// </summary>
        private bool JudgmentLineTypeArcPointLocation(JgShape targetshape)
        {
            bool flag = true;
            if (targetshape.IsArcPointMove  || !WarningChkIsCrossLines(targetshape.ToolOffsetPt1.X, targetshape.ToolOffsetPt1.Y, 
                                                                targetshape.ToolOffsetPt2.X, targetshape.ToolOffsetPt2.Y, 
                                                                targetshape.ToolOffsetPt3.X, targetshape.ToolOffsetPt3.Y))
            {
                targetshape.IsArcPointMove = true;
                flag = false;
            }
            return flag;
        }
        #endregion
        // 開始・終了径路方向に並べ替えを行う
        /// <summary>
        /// 並び変え
        /// </summary>
        /// <param name="_direction"></param>
        /// <returns></returns>
        public bool SortByDirection(SortDirection _direction)
        {
            // Delegates entirely to orderMng; the bool result is that method's.
            return orderMng.SortShapeListByDirection(_direction);
        }

        /// <summary>
        /// 読み込んだ形状の削除
        /// </summary>
        public void DeleteImportShapes()
        {
            // Removes every entry, like Clear; an empty list is left as it is.
            jgImportShapeList.RemoveRange(0, jgImportShapeList.Count);
        }

        /// <summary>
        /// 選択された形状の削除
        /// </summary>
        public void DeleteSelectedShapes()
        {
            // Only the main and support layers are handled; with any other active layer nothing is
            // deleted. The main list is passed with isMain true, which adds neighbour edit flags
            // and a mismatch undo record.
            if (AppSettings.ActiveLayer == LayerType.main)
            {
                DeleteSelectedShapesSub(jgShapeList, true);
            }
            else if (AppSettings.ActiveLayer == LayerType.support)
            {
                DeleteSelectedShapesSub(jgSupportShapeList, false);
            }
        }

        /// <summary>
        /// 形状を指定して削除
        /// </summary>
        /// <param name="shape">削除する形状</param>
        /// <param name="isMain">true:メインの場合</param>
        public void DeleteShape(JgShape shape, bool isMain)
        {
            // The caller chooses the list and whether the main-list extras apply.
            if (isMain)
            {
                DeleteOneShape(shape, jgShapeList, isMain);
            }
            else
            {
                DeleteOneShape(shape, jgSupportShapeList, isMain);
            }
        }

        /// <summary>
        /// インデックスを指定して形状を削除
        /// </summary>
        /// <param name="index">削除する形状のインデックス</param>
        /// <param name="isMain">true:メインの場合</param>
        public void DeleteShapeByIndex(int index, bool isMain)
        {
            if (isMain)
            {
                DeleteShapeByIndexSub(index, jgShapeList, isMain);
            }
            else
            {
                DeleteShapeByIndexSub(index, jgSupportShapeList, isMain);
            }
        }

        /// <summary>
        /// 形状削除のサブ処理
        /// </summary>
        /// <param name="list">対象となる形状リスト</param>
        /// <param name="isMain">メインまたはサポートかどうか</param>
        private void DeleteSelectedShapesSub(List<JgShape> list, bool isMain)
        {
            // number and order are stepped back together after each removal so that every shape is
            // examined once. For [A*, B*, C], deleting A at 0 makes order -1, then 0, so B, now at
            // 0, is examined and deleted, and C is checked last.
            int number = list.Count;
            int order = 0;
            while (order < number)
            {
                if (list[order].IsSelected)
                {
                    // When the removal reports false, position and count stay as they are and the
                    // scan moves on.
                    if (DeleteOneShape(list[order], list, isMain))
                    {
                        --order;
                        --number;
                    }
                }
                ++order;
            }
        }

        /// <summary>
        /// 形状削除のサブ処理
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="list">対象となる形状リスト</param>
        /// <param name="isMain">メインまたはサポートかどうか</param>
        private void DeleteShapeByIndexSub(int index, List<JgShape> list, bool isMain)
        {
            // Out-of-range indexes, negatives included, are ignored without any action.
            if (index >= 0 && index < list.Count)
            {
                DeleteOneShape(list[index], list, isMain);
            }
        }

        /// <summary>
        /// 一形状削除
        /// </summary>
        /// <param name="shape">削除対象</param>
        /// <param name="list">形状リスト</param>
        /// <param name="isMain">メインまたはサポートかどうか</param>
        /// <returns>結果</returns>
        private bool DeleteOneShape(JgShape shape, List<JgShape> list, bool isMain)
        {
            // Order matters here. Neighbour flags and undo records are written while the shape is
            // still connected and listed; only then are connections cut, canvas paths removed and
            // the shape taken out of the list.
            int number = list.IndexOf(shape);
            bool isStartEdited = false;
            bool isEndEdited = false;

            if (isMain)
            {
                // A neighbour joined to the shape gets IsEndEdited or IsStartEdited. The local
                // flags are true only when this call did the setting, so a flag that was already
                // set is not reported to the undo record as new.
                if (0 < number && shape.IsConnectStartSide)
                {
                    JgShape s = list[number - 1];
                    if (!s.IsEndEdited)
                    {
                        s.IsEndEdited = true;
                        isEndEdited = true;
                    }
                }
                if (number < (list.Count - 1) && shape.IsConnectEndSide)
                {
                    JgShape e = list[number + 1];
                    if (!e.IsStartEdited)
                    {
                        e.IsStartEdited = true;
                        isStartEdited = true;
                    }
                }
            }

            // GetUndoOperation may return null; then no undo record is pushed, but the deletion
            // still goes ahead.
            DeleteOperation operation = undoMng.GetUndoOperation(OperationType.delete) as DeleteOperation;
            if (null != operation)
            {
                // Receives the list index from before removal and whether this call set the
                // neighbours' edit flags.
                operation.SetOperationData(number, shape, isMain, isStartEdited, isEndEdited, this);
                undoMng.PushUndoOperation();
            }

            if (isMain)
            {
                MismatchOperation ope = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                if (null != ope)
                {
                    // The previous isMisMatchWithCPoints value is stored before it is forced to
                    // true; without an undo operation the flag keeps its old value.
                    ope.SetOperationData(isMisMatchWithCPoints, true);
                    isMisMatchWithCPoints = true;
                    undoMng.PushUndoOperation();
                }
            }

            // Must run before the removal, because DisconnectShapes finds the shape by its
            // position in the list.
            DisconnectShapes(shape, list);
            DeleteShapeFromCanvas(shape);
            // False when the shape was not in the list; DeleteSelectedShapesSub uses this to
            // decide whether to step back.
            return list.Remove(shape);
        }

        /// <summary>
        /// 形状間の接続を切る
        /// </summary>
        /// <param name="shape">指定する形状</param>
        /// <param name="list">形状のリスト</param>
        private void DisconnectShapes(JgShape shape, List<JgShape> list)
        {
            // Linear search by Equals for the shape's position; only the first match is handled,
            // and nothing happens if the shape is absent.
            int number = list.Count;
            for (int order = 0; order < number; ++order)
            {
                if (shape.Equals(list[order]))
                {
                    // A link is cut only where the shape reports being joined. Both flags are
                    // cleared, then extend info is set at the two former joint points (the
                    // predecessor's Pt2 and the shape's Pt1). After that the pair's type numbers
                    // and tooltips are updated.
                    if ((order - 1) >= 0 && shape.IsConnectStartSide)
                    {
                        shape.IsConnectStartSide = false;
                        list[order - 1].IsConnectEndSide = false;

                        SetExtendInfoForModify(list[order - 1].Pt2, list[order - 1].ShapeType,
                                                list[order - 1].PathEndTypeNoForCopy);
                        SetExtendInfoForModify(list[order].Pt1, list[order].ShapeType,
                                                list[order].PathStartTypeNoForCopy);
                        UpdateTypeNoPair(list[order - 1], list[order]);
                        UpdateTooltipsPair(list[order - 1], list[order]);
                    }
                    // Same steps for the successor, using the shape's Pt2 and the successor's Pt1.
                    if ((order + 1) < number && shape.IsConnectEndSide)
                    {
                        shape.IsConnectEndSide = false;
                        list[order + 1].IsConnectStartSide = false;

                        SetExtendInfoForModify(list[order].Pt2, list[order].ShapeType,
                                                list[order].PathEndTypeNoForCopy);
                        SetExtendInfoForModify(list[order + 1].Pt1, list[order + 1].ShapeType,
                                                list[order + 1].PathStartTypeNoForCopy);
                        UpdateTypeNoPair(list[order], list[order + 1]);
                        UpdateTooltipsPair(list[order], list[order + 1]);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 形状に関されるパスをキャンバスから削除
        /// </summary>
        /// <param name="shape">形状</param>
        private void DeleteShapeFromCanvas(JgShape shape)
        {
            // Each of the six paths is deleted from the canvas only if it exists.
            if (null != shape.PathMain) this.canvasMng.DeletePath(shape.PathMain);
            if (null != shape.PathOffset) this.canvasMng.DeletePath(shape.PathOffset);
            if (null != shape.PathExecImg) this.canvasMng.DeletePath(shape.PathExecImg);
            if (null != shape.PathStartPoint) this.canvasMng.DeletePath(shape.PathStartPoint);
            if (null != shape.PathEndPoint) this.canvasMng.DeletePath(shape.PathEndPoint);
            if (null != shape.PathArcPoint) this.canvasMng.DeletePath(shape.PathArcPoint);
        }

        /// <summary>
        /// アイテムを作る
        /// </summary>
        /// <param name="src">コピー元</param>
        /// <returns>結果</returns>
        private JgShape CreateItem(JgShape src)
        {
            // Only coordinates and ShapeType are carried over; every other property is what new
            // JgShape() gives.
            JgShape dest = new JgShape();
            dest.CopyCoordinate(src);

            dest.ShapeType = src.ShapeType;

            return dest;
        }

        /// <summary>
        /// 座標値を比較する
        /// </summary>
        /// <param name="p1">1つ目</param>
        /// <param name="p2">2つ目</param>
        /// <returns>結果</returns>
        private bool isEqualsPt(JgPoint p1, JgPoint p2)
        {
            // X and Y each must differ by less than 0.0025; Z and R are not compared. For example,
            // (1, 2) and (1.002, 2.001) match, while (1.003, 2) and (1, 2) do not.
            double dx = Math.Abs(p1.X - p2.X);
            double dy = Math.Abs(p1.Y - p2.Y);

            bool result = (dx < 0.0025 && dy < 0.0025);
            return result;
        }

        /// <summary>
        /// アイテムを比較する
        /// </summary>
        /// <param name="s1">1つ目</param>
        /// <param name="s2">2つ目</param>
        /// <returns>結果</returns>
        private bool isEqualsItem(JgShape s1, JgShape s2)
        {
            // Point order matters: the same shape with Pt1 and Pt2 swapped is not equal, and Pt3
            // is compared as well.
            bool result = (s1.ShapeType == s2.ShapeType && isEqualsPt(s1.Pt1, s2.Pt1) && isEqualsPt(s1.Pt2, s2.Pt2) && isEqualsPt(s1.Pt3, s2.Pt3));

            return result;
        }

        /// <summary>
        /// 始点終点を入れ替えする
        /// </summary>
        /// <param name="shape">形状</param>
        /// <returns>形状</returns>
        private JgShape swapStartEndPt(JgShape shape)
        {
            // Swaps in place and returns the same object; Pt3 is left as it is.
            JgPoint current = shape.Pt1;
            shape.Pt1 = shape.Pt2;
            shape.Pt2 = current;
            return shape;
        }

        #region インポートしたファイルのための自動連結
        /// <summary>
        /// 自動連結
        /// </summary>
        /// <param name="startShape">始点</param>
        /// <param name="isStartPt1">Pt1を始点とするかどうか</param>
        public void AutoConnectFunc_Import(JgShape startShape, bool isStartPt1)
        {
            // A null start does nothing, and no undo record is opened.
            if (startShape == null)
            {
                return;
            }

            // Works on copies of the imported line and arc shapes only; other types are dropped,
            // and the import list's shapes are not changed by the swap below.
            List<JgShape> src_list = JgImportShapeList.Where(s => s.ShapeType == ShapeType.line || s.ShapeType == ShapeType.arc).Select(s => CreateItem(s)).ToList();
            // The start is found by tolerance matching, not by reference, because the list holds
            // copies. The first match wins, and no match returns without recording anything.
            int startIndex = src_list.FindIndex(s => isEqualsItem(s, startShape));
            if (startIndex < 0)
            {
                return;
            }
            JgShape start = src_list[startIndex];

            // When isStartPt1 is true, the copy's Pt1 and Pt2 are exchanged before connecting.
            if (isStartPt1)
            {
                swapStartEndPt(start);
            }

            // 自動連結

            try
            {
                // Connecting, confirming the connection state and updating paths all fall inside
                // one undo record.
                undoMng.BeginOperationRecord();
                AutoConnectFuncSub_Import(start, src_list);

                ConfirmConnectState();
                UpdatePaths();
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShapMng.AutoConnectFunc_Import");
                // The exception is written to the console and thrown again; the finally block
                // still closes the undo record.
                throw e;
            }
            finally
            {
                undoMng.EndOperationRecord();
            }
        }
        #endregion
    }
}
