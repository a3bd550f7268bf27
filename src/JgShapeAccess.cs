/*
 * Adds interaction state and display control to the shape data held in JgShapeBase. It tracks
 * whether the shape is selected, hovered, hovered as a snap target, shown and editable, and turns
 * these flags into the enabled state, visibility and brush of its WPF Path elements. Mouse and
 * snap handlers set the hover fields, and UpdateDrawBrush then restyles either the single hovered
 * path or all paths in their plain state, choosing a draw type for each path from the shape type
 * and connection flags. SetShowState and SetEditableState combine the show and editable flags into
 * path visibility. The remaining helpers read the shape's points, or their tool-offset copies, for
 * snapping, rectangle selection, radius, arc direction and arc centre.
 */
using System;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace fenvovo
{
    class JgShapeAccess : JgShapeBase
    {
        #region Shape操作メンバ
        //選択 or 操作中
        protected bool isSelected = false;

        //描画機能
        bool isMouseMove = false;

        //マウスカーソルが形状に乗っている状態
        bool isMouseOver = false;
        /// <summary>
        /// The path under the cursor, set by MouseEnterPath and cleared by MouseLeavePath;
        /// UpdateDrawBrush restyles it while isMouseOver is true and no snap is active.
        /// </summary>
        Path pathMouseOver = null;

        //連結時にお手本が乗っている状態
        bool isSnapOver = false;
        /// <summary>
        /// Chosen by SnapModeEnter from the snap point type; it takes precedence over pathMouseOver
        /// in UpdateDrawBrush.
        /// </summary>
        Path pathSnapOver = null;

        //Teachのみの形状であることを保持することはない。
        //DB取込み後、希望した状態に遷移するのは Teach が最初で最後。
        //他の状態に遷移するパターンは無い。
        bool isShow = true;
        /// <summary>
        /// Changed only through SetEditableState, which updates path enabling and visibility at the
        /// same time; when false it overrides isShow and keeps every path hidden.
        /// </summary>
        bool isEditable = true;

        #endregion Shape操作メンバ

        #region Shape接続操作メンバ

        /// <summary>
        /// When set, the start marker's draw type comes from pt1's type number instead of jcsCpS;
        /// isConnectEndSide does the same for the end marker and pt2.
        /// </summary>
        protected bool isConnectStartSide;
        protected bool isConnectEndSide;

        #endregion Shape接続操作メンバ

        public JgShapeAccess()
        {
        }

        #region Cross-class access functions

        /// <summary>
        /// Setting this does not repaint; UpdateDrawBrush must be called afterwards for the brushes
        /// to reflect the new selection.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        public bool IsMouseMove
        {
            get { return isMouseMove; }
            set { isMouseMove = value; }
        }

        public bool IsMouseOver
        {
            get { return isMouseOver; }
            set { isMouseOver = value; }
        }

        public Path PathMouseOver
        {
            get { return pathMouseOver; }
            set { pathMouseOver = value; }
        }

        public bool IsSnapOver
        {
            get { return isSnapOver; }
            set { isSnapOver = value; }
        }

        public Path PathSnapOver
        {
            get { return pathSnapOver; }
            set { pathSnapOver = value; }
        }

        public bool IsShow
        {
            get { return isShow; }
            set { isShow = value; }
        }

        /// <summary>
        /// Has no setter; SetEditableState is the only way to change the flag, and it updates the
        /// paths in the same call.
        /// </summary>
        public bool IsEditable
        {
            get { return isEditable; }
        }

        //参照/連結が可能な状態のものはOnline状態のＪＯＢ
        public bool IsSnapped { get { return (this.shapeStatus == ShapeStatus.online || this.shapeStatus == ShapeStatus.support || this.shapeStatus == ShapeStatus.import) && isShow; } }

        public bool IsConnectStartSide { get { return isConnectStartSide; } set { isConnectStartSide = value; } }
        public bool IsConnectEndSide { get { return isConnectEndSide; } set { isConnectEndSide = value; } }
        #endregion Cross-class access functions

        #region 状態変更処理
        public void MouseEnterPath(Path path)
        {
            try
            {
                // Ignored while a hover is active, so entering a second path before MouseLeavePath
                // keeps the first one as pathMouseOver.
                if (isMouseOver) return;
                isMouseOver = true;
                pathMouseOver = path;
                UpdateDrawBrush();
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShape.MouseEnterPath");
                // Each catch in this class writes a marker line to the console and rethrows, so
                // the failure still reaches the caller.
                throw e;
            }
        }
        public void MouseLeavePath()
        {
            try
            {
                // The flag is cleared before repainting so UpdateDrawBrush redraws all paths in
                // their plain state, or the snap path if a snap is still active. The repaint is
                // skipped when no path was hovered.
                isMouseOver = false;
                if (pathMouseOver != null) UpdateDrawBrush();
                pathMouseOver = null;
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShape.MouseLeavePath");
                throw e;
            }
        }

        public void SnapModeEnter(SnapPointType pointType)
        {
            try
            {
                // A snap already in progress keeps its path until SnapModeLeave.
                if (isSnapOver) return;

                //スナップ可能点マーカー表示
                switch (pointType)
                {
                    case SnapPointType.onepoint:
                        pathSnapOver = pathMain;
                        break;
                    case SnapPointType.startpoint:
                        pathSnapOver = pathStartPoint;
                        break;
                    case SnapPointType.endpoint:
                        pathSnapOver = pathEndPoint;
                        break;
                    case SnapPointType.arcpoint:
                        pathSnapOver = pathArcPoint;
                        break;
                    default:
                        // Unknown point types leave the snap state off.
                        return;
                }
                // No repaint happens here; the marker changes colour only at the next
                // UpdateDrawBrush call.
                isSnapOver = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShape.SnapModeEnter");
                throw e;
            }
        }

        public void SnapModeLeave()
        {
            try
            {
                // Unlike MouseLeavePath, this always repaints, and it falls back to the hover path
                // if the mouse is still over one.
                isSnapOver = false;
                pathSnapOver = null;
                UpdateDrawBrush();
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShape.SnapModeLeave");
                throw e;
            }
        }

        //Teach点の非表示
        public void SetShowState(bool isShow)
        {
            this.isShow = isShow;
            
            // A shape becomes visible only when it is both editable and shown; the enabled state
            // of its paths is left unchanged.
            if (isEditable && this.isShow)
            {
                //DB取込み時にShapeStateがTeach以外のJOBを表示する。
                ShowPaths(true);
            }
            else
            {
                ShowPaths(false);
            }
        }

        //Create点の非表示
        public void SetEditableState(bool isEdit)
        {
            try
            {
                // isShow is not touched, so turning editing back on restores the visibility chosen
                // by the last SetShowState call.
                isEditable = isEdit;

                //EnableはisEditable優先で操作

                //現在編集状態かどうかは、isEditableをベースに判断する。
                //参照/連結が可能な状態かはisShowで操作
                EnablePaths(isEditable);
                //ShowPathsは元の表示設定を維持しながらvisibilityの制御を行う。
                if (!isEdit)
                {
                    ShowPaths(false);
                }
                else
                {
                    ShowPaths(isShow);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShapeBase.SetEditableState");
                throw e;
            }
        }
        #endregion 状態変更処理

        #region Basic Shape操作
        //グラフィック処理
        public void EnablePaths(bool enable)
        {
            try
            {
                // The offset path is enabled only when enable is true and IsToolOffset holds, and
                // the execution image path likewise needs isEnableExecImg. Paths that were never
                // created are null and are skipped.
                if (pathOffset != null)
                {
                    pathOffset.IsEnabled = enable;
                    if (!IsToolOffset)
                    {
                        pathOffset.IsEnabled = false;
                    }
                }
                if (pathExecImg != null)
                {
                    pathExecImg.IsEnabled = enable;
                    if (!isEnableExecImg)
                    {
                        pathExecImg.IsEnabled = false;
                    }
                }
                if (pathMain != null)
                {
                    pathMain.IsEnabled = enable;
                }
                if (pathStartPoint != null)
                {
                    pathStartPoint.IsEnabled = enable;
                }
                if (pathEndPoint != null)
                {
                    pathEndPoint.IsEnabled = enable;
                }
                if (pathArcPoint != null)
                {
                    pathArcPoint.IsEnabled = enable;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShapeBase.EnableShape");
                throw e;
            }
        }

        public void ShowPaths(bool show)
        {
            try
            {
                if (pathOffset != null)
                {
                    // Hidden keeps the element's layout space, and WPF does not hit-test hidden
                    // elements, so hidden paths get no mouse events. As in EnablePaths, the offset
                    // and execution image paths stay hidden when their own flags are off, even if
                    // show is true.
                    if (show)
                    {
                        pathOffset.Visibility = System.Windows.Visibility.Visible;
                        if (!IsToolOffset)
                        {
                            pathOffset.Visibility = System.Windows.Visibility.Hidden;
                        }
                    }
                    else
                    {
                        pathOffset.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                if (pathExecImg != null)
                {
                    if (show)
                    {
                        pathExecImg.Visibility = System.Windows.Visibility.Visible;
                        if (!isEnableExecImg)
                        {
                            pathExecImg.Visibility = System.Windows.Visibility.Hidden;
                        }
                    }
                    else
                    {
                        pathExecImg.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                if (pathMain != null)
                {
                    if (show)
                    {
                        pathMain.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        pathMain.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                if (pathStartPoint != null)
                {
                    if (show)
                    {
                        pathStartPoint.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        pathStartPoint.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                if (pathEndPoint != null)
                {
                    if (show)
                    {
                        pathEndPoint.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        pathEndPoint.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                if (pathArcPoint != null)
                {
                    if (show)
                    {
                        pathArcPoint.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        pathArcPoint.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShapeBase.ShowShape");
                throw e;
            }
        }

        public bool GetPointFromPath(Path path, ref double mmX, ref double mmY)
        {
            // Both the main path and the start marker map to pt1, the end marker maps to pt2 and
            // the arc marker to pt3. A null or unrelated path returns false and leaves mmX and mmY
            // unchanged.
            if (path == null) return false;
            if (path.Equals(pathMain))
            {
                mmX = this.pt1.X;
                mmY = this.pt1.Y;
            }
            else if (path.Equals(pathStartPoint))
            {
                mmX = this.pt1.X;
                mmY = this.pt1.Y;
            }
            else if (path.Equals(pathEndPoint))
            {
                mmX = this.pt2.X;
                mmY = this.pt2.Y;
            }
            else if (path.Equals(pathArcPoint))
            {
                mmX = this.pt3.X;
                mmY = this.pt3.Y;
            }
            else
            {
                return false;
            }
            return true;
        }
        
        public void GetPointFromSnapPointType(SnapPointType status, ref double mmX, ref double mmY)
        {
            try
            {
                switch (status)
                {
                    // onepoint and startpoint share pt1, in the same way that GetPointFromPath
                    // gives pt1 for both the main path and the start marker.
                    case SnapPointType.onepoint:
                    case SnapPointType.startpoint:
                        mmX = this.pt1.X;
                        mmY = this.pt1.Y;
                        break;
                    case SnapPointType.endpoint:
                        mmX = this.pt2.X;
                        mmY = this.pt2.Y;
                        break;
                    case SnapPointType.arcpoint:
                        mmX = this.pt3.X;
                        mmY = this.pt3.Y;
                        break;
                    default:
                        // Any other type zeroes the outputs before throwing, so a caller that
                        // catches the rethrown exception sees 0, 0.
                        mmX = 0;
                        mmY = 0;
                        throw new Exception();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShape.GetPointFromSnapPointType");
                throw e;
            }
        }

        public bool IsInnerRectangle(double left, double top, double right, double bottom)
        {
            // Corners may be given in any order: left 10, right 0 becomes l 0, r 10. Bounds are
            // inclusive, so a point lying on an edge counts as inside.
            double l = left, t = top, r = right, b = bottom;
            if (left > right)
            {
                l = right;
                r = left;
            }
            if (top > bottom)
            {
                t = bottom;
                b = top;
            }

            if (pt1.X < l || pt1.X > r || pt1.Y < t || pt1.Y > b) return false;
            // A point needs only pt1 inside, a line or ellipse needs pt1 and pt2, and any other
            // shape type needs all three points. Only these defining points are tested, not the
            // drawn curve between them.
            if (shapeType == ShapeType.point) return true;
            
            if (pt2.X < l || pt2.X > r || pt2.Y < t || pt2.Y > b) return false;
            if (shapeType == ShapeType.line || shapeType == ShapeType.ellipse) return true;

            if (pt3.X < l || pt3.X > r || pt3.Y < t || pt3.Y > b) return false;
            return true;
        }
        #endregion 状態変更処理
        #region 描画ブラシ制御
        public void UpdateDrawBrush()
        {
            try
            {
                Path targetPath = null;
                // Snap hover has priority over mouse hover, so while both are active only the snap
                // path is restyled.
                if (isSnapOver)
                {
                    targetPath = pathSnapOver;
                }
                else if (isMouseOver)
                {
                    targetPath = pathMouseOver;
                }

                if (targetPath != null)
                {
                    // The execution image path also passes isEnableExecImg to the brush manager.
                    if(targetPath == pathExecImg)
                    {
                        JgBrushMng.UpdatePathDrawBrush(targetPath, GetDrawPointTypeFromPath(targetPath)
                        , isSnapOver, isMouseOver, isSelected, shapeStatus, this.isEnableExecImg);
                    }
                    else
                    {
                        JgBrushMng.UpdatePathDrawBrush(targetPath, GetDrawPointTypeFromPath(targetPath)
                        , isSnapOver, isMouseOver, isSelected, shapeStatus);
                    }
                }
                else
                {
                    // With no hover target, every path is repainted with both hover flags false,
                    // which clears any earlier hover colours. The offset path passes two extra
                    // trailing arguments that the other calls omit.
                    JgBrushMng.UpdatePathDrawBrush(pathOffset, GetDrawPointTypeFromPath(pathOffset)
                        , false, false, isSelected, shapeStatus,false,true);

                    JgBrushMng.UpdatePathDrawBrush(pathExecImg, GetDrawPointTypeFromPath(pathExecImg)
                        , false, false, isSelected, shapeStatus, this.isEnableExecImg);

                    JgBrushMng.UpdatePathDrawBrush(pathMain, GetDrawPointTypeFromPath(pathMain)
                        , false, false, isSelected, shapeStatus);

                    JgBrushMng.UpdatePathDrawBrush(pathStartPoint, GetDrawPointTypeFromPath(pathStartPoint)
                        , false, false, isSelected, shapeStatus);

                    JgBrushMng.UpdatePathDrawBrush(pathEndPoint, GetDrawPointTypeFromPath(pathEndPoint)
                        , false, false, isSelected, shapeStatus);

                    JgBrushMng.UpdatePathDrawBrush(pathArcPoint, GetDrawPointTypeFromPath(pathArcPoint)
                        , false, false, isSelected, shapeStatus);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("err JgShape.UpdateDrawBrush");
                throw e;
            }
        }


        private DrawPointType GetDrawPointTypeFromPath(Path path)
        {
            // The offset path matches none of the branches below and so always yields unknown.
            DrawPointType type = DrawPointType.unknown;

            if (path == null)
            {
                return DrawPointType.unknown;
            }
            if (path.Equals(pathMain))
            {
                // For the main and execution image paths, a point shape whose pt1 has extended
                // data with SpecialPoint 1 is drawn as special, any other point as jcsPtp, and a
                // non-point shape as unknown.
                if (this.ShapeType == ShapeType.point)
                {
                    //jcs form name : JcsPtp
                    if (pt1.Extend != null && pt1.Extend.SpecialPoint == 1)
                        type = DrawPointType.special;
                    else
                        type = DrawPointType.jcsPtp;
                }else
                {
                    type = DrawPointType.unknown;
                }
                return type;
            }
            if (path.Equals(pathExecImg))
            {
                if (this.ShapeType == ShapeType.point)
                {
                    //jcs form name : JcsPtp
                    if (pt1.Extend != null && pt1.Extend.SpecialPoint == 1)
                        type = DrawPointType.special;
                    else
                        type = DrawPointType.jcsPtp;
                }
                else
                {
                    type = DrawPointType.unknown;
                }
                return type;
            }
            if (path.Equals(pathStartPoint))
            {
                // A connected start takes its type from pt1's extended type number, which can
                // still give unknown; an unconnected start always gets jcsCpS.
                if (isConnectStartSide == true)
                {
                    type = GetDrawPointTypeFromPoint(pt1);
                }
                else
                {
                    //jcs form name : JcsCpS
                    type = DrawPointType.jcsCpS;
                }
                return type;
            }
            if (path.Equals(pathEndPoint))
            {
                // Ellipse is tested before the connection flag, so an ellipse's end marker is
                // ellipseEnd even when isConnectEndSide is set.
                if (this.ShapeType == ShapeType.ellipse)
                {
                    type = DrawPointType.ellipseEnd;
                }
                else if (isConnectEndSide == true)
                {
                    type = GetDrawPointTypeFromPoint(pt2);
                }
                else
                {
                    //jcs form name : JcsCpE
                    type = DrawPointType.jcsCpE;
                }
                return type;
            }
            if (path.Equals(pathArcPoint))
            {
                // For an ellipse the arc marker is drawn as the centre, in line with GetRadius,
                // which measures an ellipse from pt3.
                if (shapeType == ShapeType.ellipse)
                {
                    type = DrawPointType.center;
                }
                else
                {
                    //jcs form name : JcsArc
                    type = DrawPointType.jcsArc;
                }
                return type;
            }
            return type;
        }


        private DrawPointType GetDrawPointTypeFromPoint(JgPoint pt)
        {
            if (pt.Extend != null)
            {
                // Only the low byte of TypeNo is compared: 0x124 masks to 0x24 and gives jcsCpP.
                // Missing extended data or any other byte gives unknown.
                switch (pt.Extend.TypeNo & 0xFF)
                {
                    //"CpP" //jcs form name : JcsCpP
                    case 0x24:
                        return DrawPointType.jcsCpP;
                    //"CpSP" //jcs form name : JcsCpSP
                    case 0x26:
                        return DrawPointType.jcsCpSP;
                }
            }
            return DrawPointType.unknown;
        }
        #endregion 描画ブラシ制御

        #region 補助関数

        //円弧と円は半径あり
        //選択点は中心またはpt3を利用
        public double GetRadius(bool useoffset = false)
        {
            double ret = 0;
            double cx=0, cy=0;
            // An arc's radius is measured from the centre found through its three points to pt1,
            // and an ellipse's from pt3 to pt1. With useoffset the tool-offset copies of the
            // points are used instead. Other shapes, and arcs whose centre can't be computed,
            // return 0.
            switch (shapeType)
            { 
                case ShapeType.arc:
                    if (GetArcCenterPoint(ref cx, ref cy,useoffset))
                    {
                        if (useoffset)
                        {
                            ret = JgMath.CulcDist(cx, cy, ToolOffsetPt1.X, ToolOffsetPt1.Y);
                        }else{
                            ret = JgMath.CulcDist(cx, cy, Pt1.X, Pt1.Y);
                        }
                    }
                    else
                    {
                        ret = 0;
                    }
                    break;
                case ShapeType.ellipse:
                    if (useoffset)
                    {
                        ret = JgMath.CulcDist(ToolOffsetPt3.X, ToolOffsetPt3.Y, ToolOffsetPt1.X, ToolOffsetPt1.Y);
                    }
                    else
                    {
                        ret = JgMath.CulcDist(Pt3.X, Pt3.Y, Pt1.X, Pt1.Y);
                    }
                    break;
                default:
                    break;
            }

            return ret;
        }

        public String GetDebugInfomation()
        {
            // Builds four lines: the shape type with both connection flags, the tool-offset
            // status, the three points, and their three tool-offset copies with each coordinate
            // padded to 8 characters. The last line has no line break.
            String s = this.shapeType.ToString() + " ConnStart:" + this.IsConnectStartSide + " ConnEnd:" + this.isConnectEndSide + "\r\n";
            s += this.IsToolOffsetStatus + "\r\n";
            s += "Pt       :";
            s += Pt1.GetCoordinate()+"|";
            s += Pt2.GetCoordinate() + "|";
            s += Pt3.GetCoordinate() + "\r\n";
            s += "PtOffset :";
            s += (this.ToolOffsetPt1.X).ToString().PadRight(8) + ", " + (this.ToolOffsetPt1.Y).ToString().PadRight(8) + "|";
            s += (this.ToolOffsetPt2.X).ToString().PadRight(8) + ", " + (this.ToolOffsetPt2.Y).ToString().PadRight(8) + "|";
            s += (this.ToolOffsetPt3.X).ToString().PadRight(8) + ", " + (this.ToolOffsetPt3.Y).ToString().PadRight(8);
            
            return s;
        }


        public bool GetArcIsClockWise(bool useoffset=false)
        {
            JgMath.ptlinepos status;
            if (useoffset)
            {
                status = JgMath.PointLineRelation(ToolOffsetPt3.X, ToolOffsetPt3.Y, ToolOffsetPt2.X, ToolOffsetPt2.Y, ToolOffsetPt1.X, ToolOffsetPt1.Y);
            }
            else
            {
                status = JgMath.PointLineRelation(Pt3.X, Pt3.Y, Pt2.X, Pt2.Y, Pt1.X, Pt1.Y);
            }
            // Only a left result from the relation of pt3, pt2 and pt1 counts as clockwise; every
            // other result returns false.
            if (status != JgMath.ptlinepos.left)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        

        /// <summary>
        /// The return value is CenterFrom3pt's success flag. per_x and per_y are meaningful only
        /// when it is true, which is why GetRadius falls back to 0 on false.
        /// </summary>
        public bool GetArcCenterPoint(ref double per_x, ref double per_y,bool useOffset=false)
        {
            bool ret;
            if (useOffset)
            {
                ret = JgMath.CenterFrom3pt(ToolOffsetPt1.X, ToolOffsetPt1.Y, ToolOffsetPt2.X, ToolOffsetPt2.Y, ToolOffsetPt3.X, ToolOffsetPt3.Y, ref per_x, ref per_y);
            }else{
                ret = JgMath.CenterFrom3pt(Pt1.X, Pt1.Y, Pt2.X, Pt2.Y, Pt3.X, Pt3.Y, ref per_x, ref per_y);
            }
            return ret;
        }

        public void UpdateToolOffsetArcPoint(double cx, double cy)
        {
            double x=0, y=0;
            // Recomputes the offset arc's third point from the offset start, the offset end and
            // the supplied centre, passing the direction of the un-offset arc. ToolOffsetPt1 and
            // ToolOffsetPt2 must already be set before this is called.
            JgMath.CulcArcPointFrom3Pt(ToolOffsetPt1.X, ToolOffsetPt1.Y, ToolOffsetPt2.X, ToolOffsetPt2.Y, cx, cy, GetArcIsClockWise(false), ref x, ref y);
            ToolOffsetPt3.X = x;
            ToolOffsetPt3.Y = y;
        }

        #endregion 補助関数
    }
}
