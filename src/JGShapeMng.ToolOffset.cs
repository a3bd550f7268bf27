/*
 * Computes tool-offset geometry for a path of shapes, joins neighbouring offset shapes at their
 * intersections, and then commits the result with undo records. ToolOffsetSetOffsetPath writes
 * each shape's ToolOffsetPt1..3 from its own points and half of ProjectMng.ToolSize. The
 * cross-point methods then move the shared end/start points of each neighbour pair onto one
 * intersection, or call ToolOffsetCreateSupplementShape when there is none. Along the way they
 * mark shapes in IsToolOffsetStatus. ToolOffsetFix later reads that status to copy, record or
 * delete each shape, and resets it to none. ShapeOffsetType, set by SetShapeOffsetType, must be
 * current before the cross-point dispatch reads it, and offset points must exist before
 * intersections are taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;


/////////////////////
//// JGShapeMng.cs
//// 図形の管理
/////////////////////

namespace fenvovo
{
    partial class JGShapeMng
    {
        /// <summary>
        /// Commits the tool offset for the whole path that contains shape: each shape in the
        /// inclusive index range is processed by its IsToolOffsetStatus, and every change is
        /// recorded between BeginOperationRecord and EndOperationRecord.
        /// </summary>
        private void ToolOffsetFix(JgShape shape)
        {
            List<JgShape> jgShapeList = this.jgShapeList;
            // Both bounds are inclusive list indices; last2 is adjusted inside the loop whenever a
            // shape is removed.
            int startIndex = GetPathStartIndex(shape);
            int last2 = GetPathEndIndex(shape);
            this.undoMng.BeginOperationRecord();
            JgShape jGShape = null;
            for (int i = startIndex; i <= last2; i++)
            {
                jGShape = jgShapeList[i];
                // The direction and flag are cleared on every shape in range, whatever its status,
                // so the path leaves tool-offset mode as a whole.
                jGShape.OffsetDir = JgMath.ptlinepos.invalid;
                jGShape.IsToolOffset = false;
                // Connection flags are captured before any neighbour is changed, so the undo data
                // gets the values the shape had on entry.
                bool tempConnectStart = jGShape.IsConnectStartSide;
                bool tempConnectEnd = jGShape.IsConnectEndSide;
                // The index is read before this iteration removes anything, so a delete operation
                // records the slot the shape held when it was removed.
                int index = this.jgShapeList.IndexOf(jGShape);
                DebugMng.DPRINTF("offsettype:" + jGShape.IsToolOffsetStatus);
                // A shape with status none matches no case; only the status reset and the undo
                // push below run for it.
                switch (jGShape.IsToolOffsetStatus)
                {
                    case ToolOffsetStatus.create:
                        CreateOperation createOperation = undoMng.GetUndoOperation(OperationType.create) as CreateOperation;
                        // The create operation first receives only the index, then receives the
                        // shape again after CopyCoordinateFromToolOffset has moved its points onto
                        // the offset coordinates.
                        createOperation.SetOperationData(index, true, this);

                        jGShape.CopyCoordinateFromToolOffset();
                        createOperation.SetOperationData(index, jGShape, true, tempConnectStart, tempConnectEnd, this);
                        break;
                    case ToolOffsetStatus.move:
                        MoveOperation moveOperation = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
                        // The move operation is filled twice: with true before the coordinates are
                        // copied and with false afterwards, so it holds both the old and the new
                        // geometry.
                        moveOperation.SetOperationData(true, index, jGShape, true, tempConnectStart, tempConnectEnd, this);

                        jGShape.CopyCoordinateFromToolOffset();
                        moveOperation.SetOperationData(false, index, jGShape, true, tempConnectStart, tempConnectEnd, this);
                        break;
                    case ToolOffsetStatus.delete:
                        DeleteOperation deleteOperation = undoMng.GetUndoOperation(OperationType.delete) as DeleteOperation;
                        // The shape is taken off the canvas before the list is touched; the
                        // neighbour hand-over below still reads it at index i.
                        DeleteShapeFromCanvas(jGShape);
                        // When the first shape of the path is deleted, the next shape takes over
                        // its start-side extend data, start type and path start name, and it loses
                        // its start connection. The guard only allows this when the path end index
                        // is above the path start index.
                        if (i == startIndex && last2 > startIndex)
                        {
                            jgShapeList[i + 1].Pt1.Extend.CopyData(jgShapeList[i].Pt1.Extend);
                            jgShapeList[i + 1].IsConnectStartSide = false;
                            SetExtendInfoForModify(jgShapeList[i + 1].Pt1, jgShapeList[i + 1].ShapeType, jgShapeList[i].PathStartTypeNoForCopy);
                            jgShapeList[i + 1].PathStartName = jgShapeList[i].PathStartName;
                        }
                        // Mirror of the start-side hand-over: when the last shape of a multi-shape
                        // path is deleted, the previous shape takes its end-side extend data, end
                        // type and end name, and loses its end connection.
                        if (i == last2 && last2 > startIndex)
                        {
                            jgShapeList[i - 1].Pt2.Extend.CopyData(jgShapeList[i].Pt2.Extend);
                            jgShapeList[i - 1].IsConnectEndSide = false;
                            SetExtendInfoForModify(jgShapeList[i - 1].Pt2, jgShapeList[i - 1].ShapeType, jgShapeList[i].PathEndTypeNoForCopy);
                            jgShapeList[i - 1].PathEndName = jgShapeList[i].PathEndName;
                        }
                        // Removal shifts later shapes down by one. i-- makes the loop visit the
                        // same slot again, and last2-- keeps the range ending on the same final
                        // shape. Example: range 3..6 with a delete at i=4 leaves i at 4 on the
                        // next pass, now holding the old shape 5, with last2 at 5. Because
                        // startIndex is not changed, several deletions at the front each pass the
                        // start data forward.
                        jgShapeList.Remove(jGShape);
                        i--;
                        last2--;
                        deleteOperation.SetOperationData(index, jGShape, true, tempConnectStart, tempConnectEnd, this);
                        break;
                }
                // The reset is also applied to a removed shape, which is still referenced by its
                // delete operation.
                jGShape.IsToolOffsetStatus = ToolOffsetStatus.none;
                // One undo push per shape in range, including shapes whose status was none.
                undoMng.PushUndoOperation();
            }

            // The mismatch record is only pushed when GetUndoOperation returns a
            // MismatchOperation; it stores the previous isMisMatchWithCPoints value before the
            // flag is set to true.
            MismatchOperation mismatchOperation = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
            if (mismatchOperation != null)
            {
                mismatchOperation.SetOperationData(isMisMatchWithCPoints, true);
                isMisMatchWithCPoints = true;
                undoMng.PushUndoOperation();
            }

            // After the loop the project is marked edited, supplement bookkeeping is cleared, and
            // paths, editable shapes and the bitmap are refreshed before the undo record closes.
            isEditedProj = true;
            JgShapeListSupplement.Clear();
            UpdatePaths();
            UpdateEditEnableShapes();
            UpdateRenderBitmapFromShapeMng();
            undoMng.EndOperationRecord();

            // 確認用デバッグ
            last2 = GetPathEndIndex(jgShapeList[startIndex]);
            int ix = 0;
            DebugMng.DPRINTF("---------------------------------------------");
            DebugMng.DPRINTF("Final Data!!! Path:" + startIndex + "~" + last2);
            for (ix = startIndex; ix <= last2; ix++)
            {
                shape = jgShapeList[ix];
                DebugMng.DPRINTF(shape.GetDebugInfomation());
            }
            DebugMng.DPRINTF("---------------------------------------------");
            //確認用ここまで
        }

        /// <summary>
        /// Decides on which side of shape the pixel point pt lies, returning left, right or
        /// invalid; the point must be at least Properties.Settings.Default.OffsetDistance away from
        /// the shape for a side to be returned.
        /// </summary>
        private JgMath.ptlinepos ToolOffsetCheckDirection(JgShape shape, Point pt)
        {
            JgMath.ptlinepos ret = JgMath.ptlinepos.invalid;
            double offsetdist = 0, offsetdist2 = 0;
            double distArcTemp = 0;
            bool temp = false;
            double tmpRetX = 0, tmpRetY = 0;

            // Pixel coordinates are converted with a per-axis flag so they can be compared with
            // the shape's point coordinates.
            double ptx = JgScale.PixelToMm(pt.X, true);
            double pty = JgScale.PixelToMm(pt.Y, false);

            // Called first so that an arc whose three points fail Arc3ptCheck is judged as a
            // straight line.
            SetShapeOffsetType(shape);

            switch (shape.ShapeOffsetType)
            {
                case ShapeOffsetType.line:
                    // GetPerpPoint gives the foot of the perpendicular from the point to the line
                    // and reports whether that foot lies on the segment.
                    temp = JgMath.GetPerpPoint(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, ptx, pty, ref tmpRetX, ref tmpRetY);
                    if (temp) //交点は線分上
                    {
                        offsetdist = JgMath.CulcDist(tmpRetX, tmpRetY, ptx, pty, true);
                        offsetdist2 = offsetdist;
                    }
                    else //交点は線分上に無い
                    {
                        // When the foot is off the segment, the two distances measured are from
                        // the foot to each endpoint, not from the clicked point.
                        offsetdist = JgMath.CulcDist(tmpRetX, tmpRetY, shape.Pt1.X, shape.Pt1.Y, true);
                        offsetdist2 = JgMath.CulcDist(tmpRetX, tmpRetY, shape.Pt2.X, shape.Pt2.Y, true);
                    }
                    // Both distances must reach the setting; otherwise ret stays invalid. Example:
                    // with a setting of 1.0, a point 0.5 from the segment gives invalid, and a
                    // point 2.0 away goes on to the side test.
                    if (offsetdist >= Properties.Settings.Default.OffsetDistance && offsetdist2 >= Properties.Settings.Default.OffsetDistance)
                    {
                        // The endpoints are passed Pt2 then Pt1, so the side is judged against the
                        // reversed direction of the shape; a point on the line or on the segment
                        // gives invalid.
                        JgMath.ptlinepos pos = JgMath.PointLineRelation(ptx, pty, shape.Pt2.X, shape.Pt2.Y, shape.Pt1.X, shape.Pt1.Y);
                        if (pos == JgMath.ptlinepos.online || pos == JgMath.ptlinepos.onsegment)
                        {
                            ret = JgMath.ptlinepos.invalid;
                        }
                        else
                        {
                            ret = pos;
                        }
                    }
                    break;
                case ShapeOffsetType.ellipse:
                    // An ellipse whose Pt1 and Pt2 coincide within CompareDouble returns invalid.
                    if (JgMath.CompareDouble(shape.Pt1.X, shape.Pt2.X) && JgMath.CompareDouble(shape.Pt1.Y, shape.Pt2.Y))
                    {
                        ret = JgMath.ptlinepos.invalid;
                    }
                    else
                    {
                        // Pt3 is used as the centre: offsetdist is the radius to Pt1 and
                        // offsetdist2 is the distance to the clicked point.
                        offsetdist = JgMath.CulcDist(shape.Pt3.X, shape.Pt3.Y, shape.Pt1.X, shape.Pt1.Y, true);
                        offsetdist2 = JgMath.CulcDist(shape.Pt3.X, shape.Pt3.Y, ptx, pty, true);
                        distArcTemp = offsetdist2 - offsetdist;
                        if (Math.Abs(distArcTemp) >= Properties.Settings.Default.OffsetDistance)
                        {
                            // Outside the radius gives left, inside gives right; inside the band
                            // of width OffsetDistance ret stays invalid. Example: radius 10,
                            // setting 1; a point at 10.5 gives invalid, 12 gives left, 8 gives
                            // right.
                            ret = (distArcTemp > 0) ? JgMath.ptlinepos.left : JgMath.ptlinepos.right;
                        }
                    }
                    break;
                case ShapeOffsetType.arc:
                    // Without a centre (GetArcCenterPoint returns false) the arc gives invalid.
                    temp = shape.GetArcCenterPoint(ref tmpRetX, ref tmpRetY);
                    if (temp) //中心点あり
                    {
                        offsetdist = JgMath.CulcDist(tmpRetX, tmpRetY, shape.Pt1.X, shape.Pt1.Y, true);
                        offsetdist2 = JgMath.CulcDist(tmpRetX, tmpRetY, ptx, pty, true);
                        // The rotation direction flips the mapping: inside and clockwise gives
                        // left, inside and counter-clockwise gives right, and outside gives the
                        // opposite of each.
                        temp = shape.GetArcIsClockWise();
                        distArcTemp = offsetdist2 - offsetdist;
                        if (Math.Abs(distArcTemp) >= Properties.Settings.Default.OffsetDistance)
                        {
                            if (distArcTemp < 0)
                            {
                                ret = (temp == true) ? JgMath.ptlinepos.left : JgMath.ptlinepos.right;
                            }
                            else
                            {
                                ret = (temp == true) ? JgMath.ptlinepos.right : JgMath.ptlinepos.left;
                            }
                        }
                    }
                    else
                    {
                        ret = JgMath.ptlinepos.invalid;
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Sets ShapeOffsetType by casting ShapeType, so the two enums must share numeric values;
        /// an arc whose three points fail Arc3ptCheck is demoted to line, and every other type
        /// keeps the cast value.
        /// </summary>
        private void SetShapeOffsetType(JgShape shape)
        {
            shape.ShapeOffsetType = (ShapeOffsetType)shape.ShapeType;
            switch (shape.ShapeOffsetType)
            {
                case ShapeOffsetType.arc:
                    if (!JgMath.Arc3ptCheck(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, shape.Pt3.X, shape.Pt3.Y))
                    {
                        shape.ShapeOffsetType = ShapeOffsetType.line;
                    }
                    break;
            }
        }

        /// <summary>
        /// ツールオフセット設定
        /// newDataのみ行う
        /// </summary>
        /// <param name="shape"></param>
        private void ToolOffsetSetOffsetPath(JgShape shape)
        {
            // Writes ToolOffsetPt1..3 for one shape at half of ProjectMng.ToolSize on the side in
            // OffsetDir, using the type chosen by SetShapeOffsetType; a null shape returns without
            // change.
            double retX = 0, retY = 0;
            double retX2 = 0, retY2 = 0;
            double retX3 = 0, retY3 = 0;
            double retDist = 0;
            bool temp = false;

            if (shape == null) return;
            // The arc point move is switched off before any offset point is written.
            shape.IsArcPointMove = false; //中心点への移動を無しにする

            SetShapeOffsetType(shape);
            switch (shape.ShapeOffsetType)
            {
                case ShapeOffsetType.line: //直線
                    {
                        // For a line, all three offset points start from the offset segment, with
                        // ToolOffsetPt3 equal to the offset end.
                        temp = JgMath.CulcOffsetPointLine(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, shape.OffsetDir, ProjectMng.ToolSize / 2, ref retX, ref retY, ref retX2, ref retY2);
                        shape.ToolOffsetPt1.X = retX;
                        shape.ToolOffsetPt1.Y = retY;
                        shape.ToolOffsetPt2.X = retX2;
                        shape.ToolOffsetPt2.Y = retY2;
                        shape.ToolOffsetPt3.X = retX2;
                        shape.ToolOffsetPt3.Y = retY2;
                        // This branch is reached only by an arc whose points failed Arc3ptCheck
                        // and was demoted to line; its third point is placed along the offset
                        // line.
                        if (shape.ShapeType == ShapeType.arc) //線分の中点指定による円弧
                        {
                            // The equality tests are exact, with no tolerance.
                            if ((shape.Pt1.X == shape.Pt3.X) && (shape.Pt1.Y == shape.Pt3.Y)) //始点を指定
                            {
                                // When all three points coincide, the third offset point is set to
                                // the offset start.
                                if ((shape.Pt2.X == shape.Pt3.X) && (shape.Pt2.Y == shape.Pt3.Y))
                                {
                                    shape.ToolOffsetPt3.X = shape.ToolOffsetPt1.X;
                                    shape.ToolOffsetPt3.Y = shape.ToolOffsetPt1.Y;
                                }
                                else
                                {
                                    // Offsetting Pt3→Pt2 gives Pt3's offset as the start of that
                                    // segment, which becomes ToolOffsetPt3.
                                    temp = JgMath.CulcOffsetPointLine(shape.Pt3.X, shape.Pt3.Y, shape.Pt2.X, shape.Pt2.Y, shape.OffsetDir, ProjectMng.ToolSize / 2, ref retX, ref retY, ref retX2, ref retY2);
                                    shape.ToolOffsetPt3.X = retX;
                                    shape.ToolOffsetPt3.Y = retY;
                                }
                            }
                            else //終点を指定
                            {
                                // Any Pt3 that does not coincide with Pt1 takes the offset end of
                                // the segment Pt1→Pt3.
                                temp = JgMath.CulcOffsetPointLine(shape.Pt1.X, shape.Pt1.Y, shape.Pt3.X, shape.Pt3.Y, shape.OffsetDir, ProjectMng.ToolSize / 2, ref retX, ref retY, ref retX2, ref retY2);
                                //retX2/Y2にPT3のツールオフセット点が入る。
                                shape.ToolOffsetPt3.X = retX2;
                                shape.ToolOffsetPt3.Y = retY2;
                            }
                        }
                    }
                    break;
                case ShapeOffsetType.ellipse:
                    // retDist is the radius, measured from the centre Pt3 to Pt1.
                    retDist = JgMath.CulcDist(shape.Pt3.X, shape.Pt3.Y, shape.Pt1.X, shape.Pt1.Y, true);
                    // For the left side with a radius below half the tool size, the offset cannot
                    // be formed and all three points collapse to the centre. Example: ToolSize 6
                    // gives 3; a radius of 2 collapses.
                    if ((shape.OffsetDir == JgMath.ptlinepos.left) && (retDist < (ProjectMng.ToolSize / 2)))
                    {
                        shape.ToolOffsetPt1.X = shape.Pt3.X;
                        shape.ToolOffsetPt1.Y = shape.Pt3.Y;
                        shape.ToolOffsetPt2.X = shape.Pt3.X;
                        shape.ToolOffsetPt2.Y = shape.Pt3.Y;
                        shape.ToolOffsetPt3.X = shape.Pt3.X;
                        shape.ToolOffsetPt3.Y = shape.Pt3.Y;
                        break;
                    }
                    // Pt1 and Pt2 are offset relative to the centre Pt3; the third offset point
                    // stays at the centre.
                    JgMath.CulcOffsetPointEllipse(shape.Pt1.X, shape.Pt1.Y, shape.Pt3.X, shape.Pt3.Y, shape.OffsetDir, ProjectMng.ToolSize / 2, ref retX, ref retY);
                    JgMath.CulcOffsetPointEllipse(shape.Pt2.X, shape.Pt2.Y, shape.Pt3.X, shape.Pt3.Y, shape.OffsetDir, ProjectMng.ToolSize / 2, ref retX2, ref retY2);
                    shape.ToolOffsetPt1.X = retX;
                    shape.ToolOffsetPt1.Y = retY;
                    shape.ToolOffsetPt2.X = retX2;
                    shape.ToolOffsetPt2.Y = retY2;
                    shape.ToolOffsetPt3.X = shape.Pt3.X;
                    shape.ToolOffsetPt3.Y = shape.Pt3.Y;
                    break;
                case ShapeOffsetType.arc: //3点円弧
                    double retABCRadius = 0;
                    JgMath.ptlinepos tempPos = JgMath.ptlinepos.invalid;
                    double retABCX = 0, retABCY = 0;
                    // The centre is computed from the three points; when this fails, the collapse
                    // branch below uses whatever is in retABCX and retABCY.
                    temp = JgMath.CenterFrom3pt(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, shape.Pt3.X, shape.Pt3.Y, ref retABCX, ref retABCY);
                    if (temp)
                    {
                        retABCRadius = JgMath.CulcDist(retABCX, retABCY, shape.Pt1.X, shape.Pt1.Y, false);
                        // tempPos is the side of Pt3 relative to the chord Pt1→Pt2.
                        tempPos = JgMath.PointLineRelation(shape.Pt3.X, shape.Pt3.Y, shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y);
                    }
                    // The arc collapses to its centre when no centre exists, or when the offset
                    // goes to Pt3's side and the radius is below half the tool size. Example:
                    // radius 2, ToolSize 6, OffsetDir equal to tempPos collapses.
                    if (!temp || ((tempPos == shape.OffsetDir) && (retABCRadius < (ProjectMng.ToolSize / 2))))
                    {
                        shape.ToolOffsetPt1.X = retABCX;
                        shape.ToolOffsetPt1.Y = retABCY;
                        shape.ToolOffsetPt2.X = retABCX;
                        shape.ToolOffsetPt2.Y = retABCY;
                        shape.ToolOffsetPt3.X = retABCX;
                        shape.ToolOffsetPt3.Y = retABCY;
                        break;
                    }
                    temp = JgMath.CulcOffsetPointArc(shape.Pt1.X, shape.Pt1.Y, shape.Pt2.X, shape.Pt2.Y, shape.Pt3.X, shape.Pt3.Y, shape.OffsetDir, ProjectMng.ToolSize / 2,
                      ref retX, ref retY, ref retX2, ref retY2, ref retX3, ref retY3);
                    // If CulcOffsetPointArc fails, the shape's previous tool-offset points are
                    // left as they were.
                    if (temp)
                    {
                        shape.ToolOffsetPt1.X = retX;
                        shape.ToolOffsetPt1.Y = retY;
                        shape.ToolOffsetPt2.X = retX2;
                        shape.ToolOffsetPt2.Y = retY2;
                        shape.ToolOffsetPt3.X = retX3;
                        shape.ToolOffsetPt3.Y = retY3;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 交点の計算:ツールオフセットのみ行う
        /// </summary>
        /// <param name="currentShape"></param>
        /// <param name="nextShape"></param>
        private void ToolOffsetSetCrossPoint(JgShape currentShape, JgShape nextShape, bool IsStart = false)
        {
            // Dispatches on the ShapeOffsetType of both shapes; any pair that involves an ellipse
            // matches no case and is left unchanged. Line/arc and arc/line both go to the same
            // method, which sorts out the order itself.
            switch (currentShape.ShapeOffsetType)
            {
                case ShapeOffsetType.line:
                    switch (nextShape.ShapeOffsetType)
                    {
                        case ShapeOffsetType.line:
                            ToolOffsetSetCrossPointLineAndLine(currentShape, nextShape, IsStart);
                            break;
                        case ShapeOffsetType.arc:
                            ToolOffsetSetCrossPointLineAndArc(currentShape, nextShape, IsStart);
                            break;
                    }
                    break;
                case ShapeOffsetType.arc:
                    switch (nextShape.ShapeOffsetType)
                    {
                        case ShapeOffsetType.line:
                            ToolOffsetSetCrossPointLineAndArc(currentShape, nextShape, IsStart);
                            break;
                        case ShapeOffsetType.arc:
                            ToolOffsetSetCrossPointArcAndArc(currentShape, nextShape, IsStart);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// ツールオフセットのみ行う
        /// </summary>
        /// <param name="currentShape"></param>
        /// <param name="nextShape"></param>
        private void ToolOffsetSetCrossPointLineAndLine(JgShape currentShape, JgShape nextShape, bool IsStart)
        {
            // Joins two line-type offset shapes: on success, the current shape's end and the next
            // shape's start both move to the intersection of their offset segments; otherwise a
            // supplement line is requested.
            double retX = 0, retY = 0;
            bool temp = false;
            // The inputs are the ToolOffset points, so ToolOffsetSetOffsetPath must already have
            // run for both shapes.
            temp = JgMath.CulcCrossPoint(currentShape.ToolOffsetPt1.X, currentShape.ToolOffsetPt1.Y,
              currentShape.ToolOffsetPt2.X, currentShape.ToolOffsetPt2.Y, nextShape.ToolOffsetPt1.X,
              nextShape.ToolOffsetPt1.Y, nextShape.ToolOffsetPt2.X, nextShape.ToolOffsetPt2.Y,
              ref retX, ref retY);
            if (temp == true)
            {
                //移動
                currentShape.ToolOffsetPt2.X = retX;
                currentShape.ToolOffsetPt2.Y = retY;
                // For a plain line, the third offset point follows the new end.
                if (currentShape.ShapeType != ShapeType.arc) //線分
                {
                    currentShape.ToolOffsetPt3.X = retX;
                    currentShape.ToolOffsetPt3.Y = retY;
                }
                else //線分で指定の会v場合
                {
                    // For an arc-typed line, the third point is only moved to the midpoint when
                    // JudgmentLineTypeArcPointLocation returns false.
                    if (!JudgmentLineTypeArcPointLocation(currentShape)) //始点終点を指定していない場合
                    {
                        //中間点に配置
                        currentShape.ToolOffsetPt3.X = (currentShape.ToolOffsetPt1.X + currentShape.ToolOffsetPt2.X) / 2;
                        currentShape.ToolOffsetPt3.Y = (currentShape.ToolOffsetPt1.Y + currentShape.ToolOffsetPt2.Y) / 2;
                    }
                }

                // If the next shape's end already sits exactly on the cross point, moving its
                // start there would give zero length, so its end takes its old start first.
                // Example: next (0,0)-(5,0) with cross (5,0) becomes (5,0)-(0,0).
                if (nextShape.ToolOffsetPt2.X == retX && nextShape.ToolOffsetPt2.Y == retY) //zero
                {
                    nextShape.ToolOffsetPt2.X = nextShape.ToolOffsetPt1.X;
                    nextShape.ToolOffsetPt2.Y = nextShape.ToolOffsetPt1.Y;
                }
                nextShape.ToolOffsetPt1.X = retX;
                nextShape.ToolOffsetPt1.Y = retY;
                if (nextShape.ShapeType == ShapeType.arc) //線分半径
                {
                    if (!JudgmentLineTypeArcPointLocation(nextShape)) //始点終点を指定していない場合
                    {
                        //中間点に配置
                        nextShape.ToolOffsetPt3.X = (nextShape.ToolOffsetPt1.X + nextShape.ToolOffsetPt2.X) / 2;
                        nextShape.ToolOffsetPt3.Y = (nextShape.ToolOffsetPt1.Y + nextShape.ToolOffsetPt2.Y) / 2;
                    }
                }
                // Only the next shape is marked move here; the current shape's status is not
                // changed by this method.
                nextShape.IsToolOffsetStatus = ToolOffsetStatus.move;
            }
            else //線
            {
                // With no intersection, the gap is bridged by a supplement line, and IsStart is
                // passed on.
                ToolOffsetCreateSupplementShape(ShapeType.line, currentShape, nextShape, IsStart);
            }
        }

        /// <summary>
        /// 交点がなければ補完線を作る
        /// zeroなら接続は無しにする
        /// ツールオフセットのみ行う
        /// </summary>
        /// <param name="currentShape"></param>
        /// <param name="nextShape"></param>
        private void ToolOffsetSetCrossPointArcAndArc(JgShape currentShape, JgShape nextShape, bool IsStart = false)
        {
            // Joins two arc-type offset shapes at an intersection of their offset circles, handles
            // same-circle and supplement cases, and otherwise requests a supplement arc.
            double retdCX = 0, retdCY1 = 0, retdCY2 = 0, retdCX2 = 0;
            double cx = 0, cy = 0;
            double cx2 = 0, cy2 = 0;
            double radius = 0, radius2 = 0;
            bool temp = false;

            // With true, centres and radii are taken from the offset geometry; if either shape has
            // no centre, the method returns with no change and no supplement.
            if (!currentShape.GetArcCenterPoint(ref cx, ref cy, true))
            {
                //点
                DebugMng.DPRINTF("err CurrentShape is Point");
                return;
            }
            if (!nextShape.GetArcCenterPoint(ref cx2, ref cy2, true))
            {
                //点
                DebugMng.DPRINTF("err nextShape is Point");
                return;
            }
            radius = currentShape.GetRadius(true);
            radius2 = nextShape.GetRadius(true);
            currentShape.GetArcIsClockWise(true); //回転方向

            // The circle-circle intersection yields two candidates, (retdCX, retdCY1) and
            // (retdCX2, retdCY2).
            temp = JgMath.CulcCrossPointArcAndArc(cx, cy, cx2, cy2, radius, radius2,
              ref retdCX, ref retdCY1, ref retdCX2, ref retdCY2);
            if (temp == true) //交点がある
            {
                Point retdCPoint = default(Point);
                //交点計算
                // ここまで来て、半径方向が外円オフセットの場合は、以下の方法で計算しない。
                if (!ProjectMng.ToolOffsetType)//内回り時のみの処理
                {
                    if (currentShape.IsToolOffsetStatus != ToolOffsetStatus.create)//補完線では計算しない
                    {
                        if (OriginalCrossPointArcAndArc(currentShape, nextShape)) //接した場合
                        {
                            DebugMng.DPRINTF("Call ToolOffsetSpecialArcAndArc");
                            retdCPoint = ToolOffsetSpecialArcAndArc(currentShape, nextShape, retdCX, retdCY1, retdCX2, retdCY2, IsStart);
                        }
                        else
                        {
                            retdCPoint = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, retdCX, retdCY1, retdCX2, retdCY2);
                        }
                    }
                    else
                    {
                        retdCPoint = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, retdCX, retdCY1, retdCX2, retdCY2);
                    }
                }
                else
                {
                    retdCPoint = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, retdCX, retdCY1, retdCX2, retdCY2);
                }

                // Writing the same point to both ends keeps the offset path continuous.
                currentShape.ToolOffsetPt2 = retdCPoint;
                nextShape.ToolOffsetPt1 = retdCPoint;
                // The arc mid point is only recomputed for shapes that are not supplements, and
                // only when JudgmentArcPointLocation returns false.
                if (currentShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                {
                    if (!JudgmentArcPointLocation(cx, cy, currentShape)) currentShape.UpdateToolOffsetArcPoint(cx, cy);
                }
                if (nextShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                {
                    if (!JudgmentArcPointLocation(cx2, cy2, nextShape)) nextShape.UpdateToolOffsetArcPoint(cx2, cy2);
                }
                nextShape.IsToolOffsetStatus = ToolOffsetStatus.move;
            }
            else
            {
                // Exactly equal centres and radii mean the same circle, so the next shape's start
                // simply takes the current shape's end.
                if ((cx == cx2) && (cy == cy2) && (radius == radius2))
                {
                    DebugMng.DPRINTF("same arc");
                    nextShape.ToolOffsetPt1 = currentShape.ToolOffsetPt2;
                    if (currentShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                    {
                        if (!JudgmentArcPointLocation(cx, cy, currentShape)) currentShape.UpdateToolOffsetArcPoint(cx, cy);
                    }
                    if (nextShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                    {
                        if (!JudgmentArcPointLocation(cx2, cy2, nextShape)) nextShape.UpdateToolOffsetArcPoint(cx2, cy2);
                    }
                    nextShape.IsToolOffsetStatus = ToolOffsetStatus.move;
                }
                else if (currentShape.IsToolOffsetStatus == ToolOffsetStatus.create)
                {
                    DebugMng.DPRINTF("create arc crossPt Non");
                    nextShape.ToolOffsetPt1 = currentShape.ToolOffsetPt2;
                    if (nextShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                    {
                        if (!JudgmentArcPointLocation(cx2, cy2, nextShape)) nextShape.UpdateToolOffsetArcPoint(cx2, cy2);
                    }
                }
                else
                {
                    //CrossPoint Nothing
                    ToolOffsetCreateSupplementShape(ShapeType.arc, currentShape, nextShape, IsStart);
                }
            }
        }

        /// <summary>
        /// Returns whichever candidate lies at the smaller angular distance around (cx, cy) from
        /// the reference point (x, y); on a tie the first candidate wins.
        /// </summary>
        private Point ToolOffsetJudgeOffset(double cx, double cy, double x, double y,
          double ox1, double oy1, double ox2, double oy2)
        {
            double currentRadian = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, x, y));
            double retIntersectionRadian = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, ox1, oy1));
            double retIntersectionRadian2 = JgMath.CulcConvertRadian2Deglee(JgMath.CulcRadian(cx, cy, ox2, oy2));
            AngleCnv(currentRadian, out currentRadian);
            AngleCnv(retIntersectionRadian, out retIntersectionRadian);
            AngleCnv(retIntersectionRadian2, out retIntersectionRadian2);
            // A difference over 180 degrees is measured the other way round the circle. Example:
            // reference 350, candidate 10: |10-350|=340, so the distance becomes 10+360-350=20.
            if (Math.Abs(retIntersectionRadian - currentRadian) > 180)
            {
                retIntersectionRadian = Math.Abs(Math.Min(retIntersectionRadian, currentRadian) + 360 - Math.Max(retIntersectionRadian, currentRadian));
            }
            else
            {
                retIntersectionRadian = Math.Abs(retIntersectionRadian - currentRadian);
            }
            if (Math.Abs(retIntersectionRadian2 - currentRadian) > 180)
            {
                retIntersectionRadian2 = Math.Abs(Math.Min(retIntersectionRadian2, currentRadian) + 360 - Math.Max(retIntersectionRadian2, currentRadian));
            }
            else
            {
                retIntersectionRadian2 = Math.Abs(retIntersectionRadian2 - currentRadian);
            }
            Point ret = (retIntersectionRadian <= retIntersectionRadian2) ? new Point(ox1, oy1) : new Point(ox2, oy2);
            return ret;
        }

        /// <summary>
        /// ツールオフセットのみ行う
        /// </summary>
        /// <param name="currentShape"></param>
        /// <param name="nextShape"></param>
        private void ToolOffsetSetCrossPointLineAndArc(JgShape currentShape, JgShape nextShape, bool IsStart = false)
        {
            // Joins a line-type shape and an arc-type shape in either order, putting the chosen
            // line/circle intersection on the current shape's end and the next shape's start.
            double retdCX = 0, retdCY1 = 0, retdCY2 = 0, retdCX2 = 0;
            double cx = 0, cy = 0;
            double radius = 0;
            bool temp = false;
            JgShape workLineShape, arcShape;
            // The pair is sorted so the geometry code always works on one line shape and one arc
            // shape, whichever comes first in the path.
            if ((currentShape.ShapeOffsetType == ShapeOffsetType.arc) &&
              (nextShape.ShapeOffsetType == ShapeOffsetType.line))
            {
                workLineShape = nextShape;
                arcShape = currentShape;
            }
            else
            {
                workLineShape = currentShape;
                arcShape = nextShape;
            }

            // An arc with no centre returns with no change and no supplement.
            if (!arcShape.GetArcCenterPoint(ref cx, ref cy, true))
            {
                DebugMng.DPRINTF("err arcShape is Point");
                //点
                return;
            }
            radius = arcShape.GetRadius(true);

            // The line is given by its two offset points, and the circle by the arc's offset
            // centre and radius.
            temp = JgMath.CulcCrossPointLineAndArc(workLineShape.ToolOffsetPt1.X, workLineShape.ToolOffsetPt1.Y,
              workLineShape.ToolOffsetPt2.X, workLineShape.ToolOffsetPt2.Y, cx, cy, radius, ref retdCX, ref retdCY1, ref retdCX2, ref retdCY2);

            if (temp == true)
            {
                Point retdPoint = default(Point);
                // As in the arc/arc case, the special handling only runs when ToolOffsetType is
                // false, the current shape is not a supplement, and the original shapes meet
                // (OriginalCrossPointArcAndLine returns true).
                if (!ProjectMng.ToolOffsetType)//内回り時のみの処理 特別処理
                {
                    if (currentShape.IsToolOffsetStatus != ToolOffsetStatus.create)
                    {
                        if (OriginalCrossPointArcAndLine(arcShape, workLineShape))
                        {
                            DebugMng.DPRINTF("Call ToolOffsetSpecialArcAndLine");
                            // The intersection is recomputed from the same inputs before being
                            // passed to ToolOffsetSpecialArcAndLine.
                            temp = JgMath.CulcCrossPointLineAndArc(workLineShape.ToolOffsetPt1.X, workLineShape.ToolOffsetPt1.Y,
                              workLineShape.ToolOffsetPt2.X, workLineShape.ToolOffsetPt2.Y,
                              cx, cy, radius, ref retdCX, ref retdCY1, ref retdCX2, ref retdCY2);
                            retdPoint = ToolOffsetSpecialArcAndLine(arcShape, workLineShape, retdCX, retdCY1, retdCX2, retdCY2, IsStart);
                        }
                        else
                        {
                            // The reference angle is always the current shape's original Pt2
                            // around the arc centre, even when the current shape is the line.
                            retdPoint = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, retdCX, retdCY1, retdCX2, retdCY2);
                        }
                    }
                    else
                    {
                        retdPoint = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, retdCX, retdCY1, retdCX2, retdCY2);
                    }
                }
                else
                {
                    retdPoint = ToolOffsetJudgeOffset(cx, cy, currentShape.Pt2.X, currentShape.Pt2.Y, retdCX, retdCY1, retdCX2, retdCY2);
                }

                currentShape.ToolOffsetPt2 = retdPoint;
                // The third offset point is only adjusted here when the current shape is the line;
                // the arc's mid point is handled further down.
                if (currentShape == workLineShape)
                {
                    if (currentShape.ShapeType != ShapeType.arc) //線分
                    {
                        currentShape.ToolOffsetPt3 = retdPoint;
                    }
                    else //線分で指定の会v場合
                    {
                        if (!JudgmentLineTypeArcPointLocation(currentShape)) //始点終点を指定していない場合
                        {
                            //中間点に配置
                            currentShape.ToolOffsetPt3.X = (currentShape.ToolOffsetPt1.X + currentShape.ToolOffsetPt2.X) / 2;
                            currentShape.ToolOffsetPt3.Y = (currentShape.ToolOffsetPt1.Y + currentShape.ToolOffsetPt2.Y) / 2;
                        }
                    }
                }

                // The zero-length guard only applies when the next shape is a line whose end
                // already equals the chosen point; its end then takes its old start.
                if (((nextShape.ShapeOffsetType == ShapeOffsetType.line)) && ((nextShape.ToolOffsetPt2.X == retdPoint.X) && (nextShape.ToolOffsetPt2.Y == retdPoint.Y))) //zero
                {
                    nextShape.ToolOffsetPt2.X = nextShape.ToolOffsetPt1.X;
                    nextShape.ToolOffsetPt2.Y = nextShape.ToolOffsetPt1.Y;
                }
                nextShape.ToolOffsetPt1 = retdPoint;
                // The arc mid point is recomputed only when the arc shape is not a supplement and
                // JudgmentArcPointLocation returns false.
                if (arcShape.IsToolOffsetStatus != ToolOffsetStatus.create)//補完線のツールオフセット計算時
                {
                    if (!JudgmentArcPointLocation(cx, cy, arcShape)) arcShape.UpdateToolOffsetArcPoint(cx, cy);
                }
                // An arc-typed line as the next shape gets its third point at the midpoint, unless
                // JudgmentLineTypeArcPointLocation returns true.
                if (((nextShape.ShapeOffsetType == ShapeOffsetType.line)) && (nextShape.ShapeType == ShapeType.arc)) //線分半径
                {
                    if (!JudgmentLineTypeArcPointLocation(nextShape)) //始点終点を指定していない場合
                    {
                        //中間点に配置
                        nextShape.ToolOffsetPt3.X = (nextShape.ToolOffsetPt1.X + nextShape.ToolOffsetPt2.X) / 2;
                        nextShape.ToolOffsetPt3.Y = (nextShape.ToolOffsetPt1.Y + nextShape.ToolOffsetPt2.Y) / 2;
                    }
                }
                // As in the other joins, only the next shape is marked move.
                nextShape.IsToolOffsetStatus = ToolOffsetStatus.move;
            }
            else
            {
                //交点無し
                ToolOffsetCreateSupplementShape(ShapeType.arc, currentShape, nextShape, IsStart); //補完線
            }

        }
    }
}
