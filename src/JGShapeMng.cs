/*
 * Keeps the shapes of the main, support and import layers and coordinates the helper managers that
 * work on them. The constructor hands the same list instances to the snap, connect, order,
 * clipboard and render managers, so these lists are emptied in place and never reassigned. Edit
 * operations such as delete, cut, paste, undo and redo change the main list and then call
 * ConfirmConnectState and UpdatePaths. ConfirmConnectState clears stale links between neighbouring
 * shapes, restores the freed end point types and recomputes each path's start and end types.
 * UpdatePaths converts millimetre coordinates to pixels and rebuilds every shape's drawing.
 * Tooltips come from the name list, and SetExecimgStroke derives the tool stroke width that
 * UpdateOnePath passes to each shape.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using fenvovo.Properties;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Cursors = System.Windows.Input.Cursors;

namespace fenvovo
{
    internal partial class JGShapeMng
    {
        /// <summary>
        /// Main layer shapes in path order. ConfirmConnectState and UpdatePathStartEndTypeNo treat
        /// shapes at neighbouring indices as the two sides of one joint, so reordering this list
        /// changes which links are valid.
        /// </summary>
        private List<JgShape> jgShapeList = new List<JgShape>();
        /// <summary>
        /// Exposed through JgShapeListSupplement only. Unlike the other lists, it is not passed to
        /// any helper manager in the constructor.
        /// </summary>
        private List<JgShape> jgShapeListSupplement = new List<JgShape>();
        /// <summary>
        /// Support layer shapes. They share the list instance with the snap, clipboard and render
        /// managers, and UpdatePaths redraws them after the main list.
        /// </summary>
        private List<JgShape> jgSupportShapeList = new List<JgShape>();
        /// <summary>
        /// Import layer shapes. They are given to the snap, clipboard and render managers, but
        /// UpdatePaths does not redraw them and GetJgShapeFromPath does not search them.
        /// </summary>
        private List<JgShape> jgImportShapeList = new List<JgShape>();
        /// <summary>
        /// Passed only to the render manager, in SetRenderShapeList.
        /// </summary>
        private List<JgShape> moveMirrorShapeShapeList = new List<JgShape>();

        private RenderMng renderMng;
        private CanvasMng canvasMng;
        private JgSnapMng snapMng;
        private JgConnectMng connectMng;
        private OrderMng orderMng;
        private UndoMng undoMng;
        private ClipboardMng clipboardMng;

        /// <summary>
        /// AbortEditShape null-checks this before resetting it, and SetEditShapeMode uses it right
        /// after EnableShapeForMake.
        /// </summary>
        private JgShape jgDotShape;	// 描画用
        private JgShape jgDotPoint;	// 点作成用
        private JgShape jgDotLine;	// 線作成用
        private JgShape jgDotEllipse;	// 楕円作成用
        private JgShape jgDotArc;	// 円弧作成用
        private JgShape _jgRobotLine;
        public JgShape JgRobotLine
        {
            get { return _jgRobotLine; }
        }
        private JgShape _jgEditViewLine;
        public JgShape JgEditViewLine
        {
            get { return _jgEditViewLine; }
        }

        private bool isDrag;
        private Point dragOffset;
        private bool isMoved;

        /// <summary>
        /// Set to true when the order mode is left in SetEditShapeMode. Cleared by ResetAllData.
        /// </summary>
        private bool isEditedProj;
        public bool IsEditedProj
        {
            get { return isEditedProj; }
            set { isEditedProj = value; }
        }

        /// <summary>
        /// Not set to true anywhere in this class. ResetAllData clears it.
        /// </summary>
        private bool isMisMatchWithCPoints;
        public bool IsMisMatchWithCPoints
        {
            get { return isMisMatchWithCPoints; }
            set { isMisMatchWithCPoints = value; }
        }

        private JgShape currrentShapeForContextMenu;
        private System.Windows.Controls.ContextMenu menuContextPath;
        /// <summary>
        /// ResetAllData resets this to 0.
        /// </summary>
        private int langCode;
        /// <summary>
        /// Lookup table for getTooltipName, searched by No. UpdateTooltips does nothing while the
        /// table is empty.
        /// </summary>
        public List<_pointnamedata> NameList { get { return _nameList; } }
        private List<_pointnamedata> _nameList = new List<_pointnamedata>();
        public int LangCode
        {
            get { return langCode; }
            set { langCode = value; }
        }
        internal List<ExtendInfomation> CustomList
        {
            get { return _customList; }
            set { _customList = value; }
        }
        internal List<ExtendInfomation> _customList = new List<ExtendInfomation>();
        internal List<ExtendInfomation> EditCustomList
        {
            get { return _editCustomList; }
            set { _editCustomList = value; }
        }
        internal List<ExtendInfomation> _editCustomList = new List<ExtendInfomation>();
        private int m_gridCode;
        public int GridCode
        {
            get { return m_gridCode; }
            set { m_gridCode = value; }
        }

        private bool isMoveKeepConnect;
        public bool IsMoveKeepConnect
        {
            get { return isMoveKeepConnect; }
            set { isMoveKeepConnect = value; }
        }

        /// <summary>
        /// Each main shape also keeps its own copy of this flag.
        /// </summary>
        protected bool isEnableExecImg;
        public bool IsEnableExecImg
        {
            get
            { return isEnableExecImg; }
            // The setter copies the value onto the shapes that are in the main list at that
            // moment. Shapes added later, and support or import shapes, do not receive it from
            // here.
            set
            {
                isEnableExecImg = value;

                foreach (JgShape jgShape in jgShapeList)
                {
                    jgShape.IsEnableExecImg = value;
                }
            }
        }
        private JgMath.ptlinepos toolOffsetPrevDirection;
        public JgMath.ptlinepos ToolOffsetPrevDirection
        {
            get { return toolOffsetPrevDirection; }
            set { toolOffsetPrevDirection = value; }
        }

        /// <summary>
        /// Pixel stroke width that UpdateOnePath passes to every UpdateShape call. Only
        /// SetExecimgStroke derives it from the tool settings.
        /// </summary>
        protected double m_execimgStroke;

        private JgShape targetShape;
        private bool enableImportAutoConnect;
        public bool EnableImportAutoConnect
        {
            get { return enableImportAutoConnect; }
        }

        /// <summary>
        /// All helper managers must be built before SetRenderShapeList, because they receive the
        /// very list objects that the render manager draws. After that, the make shapes and the
        /// context menu are set up.
        /// </summary>
        public JGShapeMng( CanvasMng canvasMng, RenderMng render )
        {
            this.canvasMng = canvasMng;
            snapMng = new JgSnapMng(jgShapeList, jgSupportShapeList, jgImportShapeList);
            connectMng = new JgConnectMng(this, jgShapeList);
            undoMng = new UndoMng();
            orderMng = new OrderMng(this.canvasMng, this, undoMng, jgShapeList);
            clipboardMng = new ClipboardMng(this, jgShapeList, jgSupportShapeList, jgImportShapeList);

            // Rendering
            renderMng = render;
            // The render manager gets the same list instances, including the mirror list, so
            // shapes added later appear without registering them again.
            renderMng.SetRenderShapeList(this, jgShapeList, jgSupportShapeList, jgImportShapeList, moveMirrorShapeShapeList);

            InitializeShapesForMake();
            CreateContextMenu();
        }

        public List<JgShape> JgShapeList
        {
            get { return jgShapeList; }
        }

        public List<JgShape> JgShapeListSupplement
        {
            get { return jgShapeListSupplement; }
        }

        public List<JgShape> JgSupportShapeList
        {
            get { return jgSupportShapeList; }
        }

        public List<JgShape> JgImportShapeList
        {
            get { return jgImportShapeList; }
        }

        /// <summary>
        /// In tooloffset mode this cancels the offset operation. In the drawing modes it discards
        /// the shape being made and leaves the mode unchanged.
        /// </summary>
        public void AbortEditShape()
        {
            if (AppSettings.ActiveEditMode == EditMode.tooloffset)
            {
                ToolOffsetCancel();
            }
            else if (AppSettings.ActiveEditMode != EditMode.edit && AppSettings.ActiveEditMode != EditMode.order && jgDotShape != null)
            {
                // Outside the edit and order modes, an in-progress shape is reset to the origin
                // and redrawn; modes without a make shape have none (see EnableShapeForMake).
                jgDotShape.ResetShape(0.0, 0.0, true);
                jgDotShape.UpdateEditStateForMake();
                UpdateOnePath(jgDotShape);
            }
        }

        /// <summary>
        /// Calling this with the mode that is already active does nothing and returns it. Leaving
        /// order mode ends the path order and marks the project as edited. The make shape is
        /// disabled before the new mode is stored, so no make shape stays attached to the old mode.
        /// </summary>
        public EditMode SetEditShapeMode(EditMode mode)
        {
            if (AppSettings.ActiveEditMode != mode)
            {
                if (AppSettings.ActiveEditMode == EditMode.order)
                {
                    orderMng.EndPathOrder();
                    IsEditedProj = true;
                }

                DisableShapeForMake();

                AppSettings.ActiveEditMode = mode;

                // Neither edit nor tooloffset mode starts path ordering or enables a make shape.
                if (AppSettings.ActiveEditMode != EditMode.edit && AppSettings.ActiveEditMode != EditMode.tooloffset)
                {
                    if (AppSettings.ActiveEditMode == EditMode.order)
                    {
                        orderMng.StartPathOrder();
                    }
                    else
                    {
                        // These three modes never get a make shape, so jgDotShape is not enabled
                        // for them.
                        if (AppSettings.ActiveEditMode != EditMode.autoArc
                            && AppSettings.ActiveEditMode != EditMode.changeToPassingPoint
                            && AppSettings.ActiveEditMode != EditMode.changeToStopPoint)
                        {
                            EnableShapeForMake();
                            // This relies on EnableShapeForMake having assigned jgDotShape for the
                            // new mode.
                            jgDotShape.UpdateEditStateForMake();
                        }
                    }
                }
            }
            return AppSettings.ActiveEditMode;
        }

        /// <summary>
        /// Only the active layer's shapes become editable. When the import layer or any other layer
        /// is active, main and support shapes are both set to not editable. Import shapes are never
        /// touched here.
        /// </summary>
        public void UpdateEditEnableShapes()
        {
            bool isMainEnable = false;
            bool isSupportEnable = false;

            if (AppSettings.ActiveLayer == LayerType.main)
            {
                isMainEnable = true;
            }
            else if (AppSettings.ActiveLayer == LayerType.support)
            {
                isSupportEnable = true;
            }

            foreach (JgShape s in jgShapeList)
            {
                s.SetEditableState(isMainEnable);
            }
            foreach (JgShape s in jgSupportShapeList)
            {
                s.SetEditableState(isSupportEnable);
            }
        }

        // 再描画用
        public void UpdatePaths()
        {
            // Rect is a value type, so ViewportTool keeps its own copy before the second Inflate.
            // For example, viewport (0,0,100,100) with DrawWidth_d2 = 5 and DrawHeight_d2 = 3
            // gives ViewportTool (-5,-5,110,110) and ViewportShape (-8,-8,116,116). Each Inflate
            // uses one half-size for both axes.
            Rect rect = ToolShapeInfo.Viewport;
            double shaveDrawWidth = ToolShapeInfo.DrawWidth_d2;
            double shaveDrawHeight = ToolShapeInfo.DrawHeight_d2;
            rect.Inflate(shaveDrawWidth, shaveDrawWidth);
            ToolShapeInfo.ViewportTool = rect;
            rect.Inflate(shaveDrawHeight, shaveDrawHeight);
            ToolShapeInfo.ViewportShape = rect;

            // These per-redraw counters are reset before any shape is updated.
            ToolShapeInfo.ExecImgLines = 0;
            ToolShapeInfo.IsCancel = false;

            // The stopwatch measures only the time spent redrawing the main and support shapes and
            // the order buttons.
            ToolShapeInfo.Stopwatch.Restart();
            JgShapeList.ForEach(a => UpdateOnePath(a));
            JgSupportShapeList.ForEach(a => UpdateOnePath(a));
            
            // The order buttons are refreshed only while order mode is active, after every path
            // has been updated.
            if (AppSettings.ActiveEditMode == EditMode.order)
            {
                orderMng.UpdateOrderButtons();
            }
            ToolShapeInfo.Stopwatch.Stop();
        }

        /// <summary>
        /// Walks the main list as a chain and returns true if any link flag was cleared. The first
        /// shape's start and the last shape's end can never be linked. A joint stays linked only if
        /// both flags agree and the end point of shape i exactly matches the start point of shape
        /// i+1 in X, Y and R. An empty list skips the loop. A single shape takes both edge branches
        /// and then hits the break.
        /// </summary>
        public bool ConfirmConnectState()
        {
            bool isChanged = false;
            double x = 0;
            double y = 0;
            double x2 = 0;
            double y2 = 0;

            for (int i = 0, idxmax = jgShapeList.Count; i < idxmax; i++)
            {
                if (i == 0)
                {
                    if (jgShapeList[i].IsConnectStartSide)
                    {
                        // A linked start on the first shape has no predecessor. Its point gets
                        // extend info again from the stored path start type, and its type number
                        // and tooltip are refreshed.
                        SetExtendInfoForModify(jgShapeList[i].Pt1, jgShapeList[i].ShapeType, jgShapeList[i].PathStartTypeNoForCopy);
                        UpdateTypeNoPair(null, jgShapeList[i]);
                        UpdateTooltipsPair(null, jgShapeList[i]);
                        isChanged = true;
                    }
                    jgShapeList[i].IsConnectStartSide = false;
                }

                if (i == (idxmax - 1))
                {
                    if (jgShapeList[i].IsConnectEndSide)
                    {
                        SetExtendInfoForModify(jgShapeList[i].Pt2, jgShapeList[i].ShapeType, jgShapeList[i].PathEndTypeNoForCopy);
                        UpdateTypeNoPair(jgShapeList[i], null);
                        UpdateTooltipsPair(jgShapeList[i], null);
                        isChanged = true;
                    }
                    jgShapeList[i].IsConnectEndSide = false;
                    // The last index has no i+1 neighbour, so the loop must stop here before the
                    // pair checks read past the end of the list.
                    break;
                }

                // One side claims a link and the other does not. Both flags are cleared and both
                // freed points get their extend info, type numbers and tooltips restored.
                if (jgShapeList[i].IsConnectEndSide != jgShapeList[i + 1].IsConnectStartSide)
                {
                    jgShapeList[i].IsConnectEndSide = false;
                    jgShapeList[i + 1].IsConnectStartSide = false;

                    SetExtendInfoForModify(jgShapeList[i].Pt2, jgShapeList[i].ShapeType, jgShapeList[i].PathEndTypeNoForCopy);
                    SetExtendInfoForModify(jgShapeList[i + 1].Pt1, jgShapeList[i + 1].ShapeType, jgShapeList[i + 1].PathStartTypeNoForCopy);
                    UpdateTypeNoPair(jgShapeList[i], jgShapeList[i + 1]);
                    UpdateTooltipsPair(jgShapeList[i], jgShapeList[i + 1]);
                    isChanged = true;
                }
                // 接続リストが入れ替わったケースを吸収するためのコード
                // 通常は、接続点が一致しなかった場合に未接続と判定すればよいが、たまに例外的な状態になることがある。
                double _px = 0.0, _pr = 0.0;
                jgShapeList[i].GetJcsEndSide(ref x2, ref y2, ref _pr);
                jgShapeList[i + 1].GetJcsStartSide(ref x, ref y, ref _px);
                // Doubles are compared exactly, so any difference in position or R counts as a
                // break. For example, an end at (10, 5, 0) next to a start at (10, 5.0001, 0) is
                // unlinked.
                if (x2 != x || y2 != y || _pr != _px)
                {
                    // The restore runs only if a flag is still set. After the mismatch branch
                    // above has cleared both flags, this branch does not repeat the work.
                    if (jgShapeList[i].IsConnectEndSide || jgShapeList[i + 1].IsConnectStartSide)
                    {
                        jgShapeList[i].IsConnectEndSide = false;
                        jgShapeList[i + 1].IsConnectStartSide = false;

                        SetExtendInfoForModify(jgShapeList[i].Pt2, jgShapeList[i].ShapeType, jgShapeList[i].PathEndTypeNoForCopy);
                        SetExtendInfoForModify(jgShapeList[i + 1].Pt1, jgShapeList[i + 1].ShapeType, jgShapeList[i + 1].PathStartTypeNoForCopy);
                        UpdateTypeNoPair(jgShapeList[i], jgShapeList[i + 1]);
                        UpdateTooltipsPair(jgShapeList[i], jgShapeList[i + 1]);
                        isChanged = true;
                    }
                }
            }

            // Runs after all flag changes so that every line and arc sees the final chain layout.
            UpdatePathStartEndTypeNoAll();

            return isChanged;
        }

        /// <summary>
        /// Shows or hides every shape of one layer and records the new state in the matching
        /// MainWindow flag. Any other layer value changes nothing.
        /// </summary>
        public void SetShowAllShapes(bool isShow, LayerType layerType)
        {
            try
            {
                if (layerType == LayerType.main)
                {
                    foreach (JgShape shape in jgShapeList)
                    {
                        shape.SetShowState(isShow);
                    }
                    MainWindow.IsShowMain = isShow;
                }
                else if (layerType == LayerType.support)
                {
                    foreach (JgShape shape in jgSupportShapeList)
                    {
                        shape.SetShowState(isShow);
                    }
                    MainWindow.IsShowSupport = isShow;
                }
                else if (layerType == LayerType.import)
                {
                    foreach (JgShape shape in jgImportShapeList)
                    {
                        shape.SetShowState(isShow);
                    }
                    MainWindow.IsShowImport = isShow;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("err JgShapMng.SetSelectAllShapes");
                throw (ex);
            }
        }

        // 再描画
        public void UpdateRenderBitmapFromShapeMng()
        {
            renderMng.RenderBitmap();
        }

        public void UpdateRenderBitmapForMoveFromShapeMng()
        {
            renderMng.RenderBitmapForMove();
        }

        public bool HasMainListItem()
        {
            if (jgShapeList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the manager to an empty project: layers, names, canvas, undo history, make
        /// shapes, language code and custom lists. The supplement and mirror lists are not emptied
        /// here.
        /// </summary>
        public void ResetAllData()
        {
            // The lists are emptied in place with RemoveRange so that the helper managers still
            // hold the same, now empty, objects.
            jgShapeList.RemoveRange(0, jgShapeList.Count);
            jgSupportShapeList.RemoveRange(0, jgSupportShapeList.Count);
            jgImportShapeList.RemoveRange(0, jgImportShapeList.Count);
            NameList.Clear();

            canvasMng.ResetCanvas();
            undoMng.ClearUndoItemList();
            InitializeShapesForMake();
            LangCode = 0;

            CustomList.Clear();
            EditCustomList.Clear();
            IsEditedProj = false;
            IsMisMatchWithCPoints = false;
        }


        /// <summary>
        /// Clears only the main layer and its names. Each shape is removed from the canvas before
        /// the list is emptied, so nothing stays drawn. Support, import and custom data are kept.
        /// </summary>
        public void ResetDataForSync()
        {
            foreach (JgShape shape in jgShapeList)
            {
                DeleteShapeFromCanvas(shape);
            }

            jgShapeList.Clear();
            NameList.Clear();
            undoMng.ClearUndoItemList();
        }

        /// <summary>
        /// The deletion and the connection repair are recorded as one undo operation.
        /// EndOperationRecord is in finally, so the record is closed even when an exception is
        /// rethrown.
        /// </summary>
        public void DeleteSelectShapes()
        {
            try
            {
                undoMng.BeginOperationRecord();

                DeleteSelectedShapes();
                ConfirmConnectState();
                UpdatePaths();
            }
            catch (Exception err)
            {
                throw (err);
            }
            finally
            {
                undoMng.EndOperationRecord();
            }
        }

        public void CutSelectShapes()
        {
            try
            {
                // The selection is copied before recording starts, so the copy is not part of the
                // undo operation.
                clipboardMng.CopySelectedShapes();

                undoMng.BeginOperationRecord();

                DeleteSelectedShapes();
                ConfirmConnectState();
                UpdateSelectionState();
                UpdatePaths();
            }
            catch (Exception err)
            {
                throw (err);
            }
            finally
            {
                undoMng.EndOperationRecord();
            }
        }

        public void CopySelectShapes()
        {
            clipboardMng.CopySelectedShapes();
        }

        public bool HasPasteData()
        {
            return clipboardMng.HasClipboradItem();
        }

        public void PasteShapes()
        {
            // Deselects shapes on all layers (LayerType.none) before the clipboard content is
            // inserted.
            SetSelectAllShapes(false, LayerType.none);

            undoMng.BeginOperationRecord();
            clipboardMng.PasteShapes();
            undoMng.EndOperationRecord();

            // Connection flags are checked and paths redrawn after the undo record is closed.
            ConfirmConnectState();
            UpdatePaths();
        }

        public void UndoOperation()
        {
            // After the undo manager restores the state, connections are checked again and
            // everything is redrawn.
            undoMng.ExecuteUndo(this);
            ConfirmConnectState();
            UpdatePaths();
        }

        public bool CanUndoOperation()
        {
            // Returns false while no undo manager exists instead of throwing.
            return (undoMng != null && undoMng.CanExecuteUndoOperation());
        }

        public void RedoOperation()
        {
            undoMng.ExecuteRedo(this);
            ConfirmConnectState();
            UpdatePaths();
        }

        public bool CanRedoOperation()
        {
            return (undoMng != null && undoMng.CanExecuteRedoOperation());
        }

        public void ClearUndoList()
        {
            undoMng.ClearUndoItemList();
        }
  
        /// <summary>
        /// Shows a modal dialog with the coordinates of one shape. A null shape returns at once.
        /// </summary>
        public void ShowPropertyDlg( JgShape shape )
        {
            if (shape == null) return;


            double shape_pt1_x;
            double shape_pt1_y;
            // R values are read before the axis choice and are never swapped.
            double shape_pt1_r = shape.Pt1.R;
            double shape_pt2_x;
            double shape_pt2_y;
            double shape_pt2_r = shape.Pt2.R;
            double shape_pt3_x;
            double shape_pt3_y;
            double shape_pt3_r = shape.Pt3.R;

            // When the horizontal axis is not X, X and Y are swapped for display only. For
            // example, a stored Pt1 of (3, 7) is shown as (7, 3). The shape itself is not changed.
            if ( ProjectMng.IsAxisHorizontalX == true ) {
                shape_pt1_x = shape.Pt1.X;
                shape_pt1_y = shape.Pt1.Y;
                shape_pt2_x = shape.Pt2.X;
                shape_pt2_y = shape.Pt2.Y;
                shape_pt3_x = shape.Pt3.X;
                shape_pt3_y = shape.Pt3.Y;
            }
            else {
                shape_pt1_x = shape.Pt1.Y;
                shape_pt1_y = shape.Pt1.X;
                shape_pt2_x = shape.Pt2.Y;
                shape_pt2_y = shape.Pt2.X;
                shape_pt3_x = shape.Pt3.Y;
                shape_pt3_y = shape.Pt3.X;
            }



            PropertyDlg dlg = new PropertyDlg();

            // Any nonzero EnableRAxis selects the *_R format strings, which also show the R value
            // of each point.
            if ( ProjectMng.EnableRAxis != 0 )
            {
                string str = "";
                // 座標値は小数点第4位までだったらdoubleで足りる(少数点第3位だったらfloatでも足りる)。
                IFormatProvider culture = ParseInfo.Culture;
                string PropertyFormatPoint_R = Properties.Resources.PropertyFormatPoint_R;
                string PropertyFormatLine_R = Properties.Resources.PropertyFormatLine_R;
                string PropertyFormatArc_R = Properties.Resources.PropertyFormatArc_R;
                string PropertyFormatEllipse_R = Properties.Resources.PropertyFormatEllipse_R;

                double x3;
                double y3;
                switch (shape.ShapeType)
                {
                        // 点作成
                    case ShapeType.point:
                        str = String.Format(culture, PropertyFormatPoint_R,
                        shape_pt1_x,
                        shape_pt1_y,
                        shape_pt1_r);
                        break;
                        // 線作成
                    case ShapeType.line:
                        str = String.Format(culture, PropertyFormatLine_R,
                        shape_pt1_x,
                        shape_pt1_y,
                        shape_pt1_r,
                        shape_pt2_x,
                        shape_pt2_y,
                        shape_pt2_r);
                        break;
                        // 楕円作成
                    case ShapeType.ellipse:
                        // The ellipse centre is the midpoint of Pt1 and Pt2 in display axes. For
                        // example, (0,0) and (10,4) give (5,2). The centre is shown between the
                        // two corner points.
                        x3 = (shape_pt1_x + shape_pt2_x) / 2.0;
                        y3 = (shape_pt1_y + shape_pt2_y) / 2.0;
                        str = String.Format(culture, PropertyFormatEllipse_R,
                        shape_pt1_x,
                        shape_pt1_y,
                        shape_pt1_r,
                        x3,
                        y3,
                        shape_pt2_x,
                        shape_pt2_y);
                        break;
                        // 円弧作成
                    case ShapeType.arc:
                        // Arguments are given as Pt1, Pt3, Pt2, so the format receives the arc's
                        // third point between its start and its end.
                        str = String.Format(culture, PropertyFormatArc_R,
                        shape_pt1_x,
                        shape_pt1_y,
                        shape_pt1_r,
                        shape_pt3_x,
                        shape_pt3_y,
                        shape_pt3_r,
                        shape_pt2_x,
                        shape_pt2_y,
                        shape_pt2_r);
                        break;
                    // Any other shape type shows the unknown text instead of coordinates.
                    default:
                        str = Properties.Resources.PropertyFormatUnknown;
                        break;
                }

                dlg.labelArea.Content = str;

            }
            else
            {
                // 座標値は小数点第4位までだったらdoubleで足りる(少数点第3位だったらfloatでも足りる)。
                switch (shape.ShapeType)
                {
                        // 点作成
                    case ShapeType.point:
                        dlg.labelArea.Content = String.Format(ParseInfo.Culture, Properties.Resources.PropertyFormatPoint,
                        shape_pt1_x,
                        shape_pt1_y);
                        break;
                        // 線作成
                    case ShapeType.line:
                        dlg.labelArea.Content = String.Format(ParseInfo.Culture, Properties.Resources.PropertyFormatLine,
                        shape_pt1_x,
                        shape_pt1_y,
                        shape_pt2_x,
                        shape_pt2_y);
                        break;
                        // 楕円作成
                    case ShapeType.ellipse:
                        dlg.labelArea.Content = String.Format(ParseInfo.Culture, Properties.Resources.PropertyFormatEllipse,
                        shape_pt1_x,
                        shape_pt1_y,
                        (shape_pt1_x + shape_pt2_x) / 2.0,
                        (shape_pt1_y + shape_pt2_y) / 2.0,
                        shape_pt2_x,
                        shape_pt2_y);
                        break;
                        // 円弧作成
                    case ShapeType.arc:
                        // Same Pt1, Pt3, Pt2 order as the R-axis branch, but without R values.
                        dlg.labelArea.Content = String.Format(ParseInfo.Culture, Properties.Resources.PropertyFormatArc,
                        shape_pt1_x,
                        shape_pt1_y,
                        shape_pt3_x,
                        shape_pt3_y,
                        shape_pt2_x,
                        shape_pt2_y);
                        break;

                    default:
                        dlg.labelArea.Content = Properties.Resources.PropertyFormatUnknown;
                        break;
                }
            }

            // The dialog is centred on the application's main window and blocks until it is
            // closed.
            dlg.Owner = System.Windows.Application.Current.MainWindow;
            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Recomputes the stored path start and end type numbers for every main shape. Only lines
        /// and arcs actually change.
        /// </summary>
        public void UpdatePathStartEndTypeNoAll()
        {
            for (int i = 0, idxmax = jgShapeList.Count; i < idxmax; i++)
            {
                UpdatePathStartEndTypeNo(jgShapeList[i]);
            }
        }

        /// <summary>
        /// When ConfirmConnectState has made neighbouring flags agree, the start type becomes the
        /// Pt1 TypeNo of the first shape of the run that holds _shape, and the end type becomes the
        /// Pt2 TypeNo of the last shape of that run. A missing Extend gives 0. For example, with
        /// A-B-C linked, and A's start and C's end free, B gets A's start type and C's end type.
        /// </summary>
        private void UpdatePathStartEndTypeNo( JgShape _shape )
        {
            if (_shape.ShapeType != ShapeType.line && _shape.ShapeType != ShapeType.arc)
            {
                return;
            }

            bool isFindEndPair = false;
            foreach ( JgShape shape in jgShapeList )
            {
                // Every free start seen so far overwrites the value, so the last free start at or
                // before _shape wins.
                if (!shape.IsConnectStartSide)
                {
                    if(shape.Pt1.Extend != null){
                        _shape.PathStartTypeNoForCopy = shape.Pt1.Extend.TypeNo;
                    }else{
                        _shape.PathStartTypeNoForCopy = 0;
                    }
                }

                // The end value must not be final before _shape is reached, so the break is
                // allowed only from this point on.
                if (shape.Equals(_shape))
                {
                    isFindEndPair = true;
                }

                if (!shape.IsConnectEndSide)
                {
                    if(shape.Pt2.Extend != null){
                        _shape.PathEndTypeNoForCopy = shape.Pt2.Extend.TypeNo;
                    }else{
                        _shape.PathEndTypeNoForCopy = 0;
                    }
                    // The first free end at or after _shape is the end of its run, and the loop
                    // stops there.
                    if (isFindEndPair) break;
                }
            }
        }

        /// <summary>
        /// Copies the stored path type numbers back into the points of a joint that has just been
        /// broken. _shape1's end gets its path end type and _shape2's start gets its path start
        /// type. Either argument may be null for the first or last shape, and only lines and arcs
        /// are changed.
        /// </summary>
        public void UpdateTypeNoPair(JgShape _shape1, JgShape _shape2)
        {
            if (_shape1 != null)
            {
                if (_shape1.ShapeType == ShapeType.line || _shape1.ShapeType == ShapeType.arc)
                {
                    if (_shape1.Pt2.Extend != null)
                    {
                        _shape1.Pt2.Extend.TypeNo = _shape1.PathEndTypeNoForCopy;
                    }
                }
            }
            if (_shape2 != null)
            {
                if (_shape2.ShapeType == ShapeType.line || _shape2.ShapeType == ShapeType.arc)
                {
                    if (_shape2.Pt1.Extend != null)
                    {
                        _shape2.Pt1.Extend.TypeNo = _shape2.PathStartTypeNoForCopy;
                    }
                }
            }
        }

        /// <summary>
        /// ellipse and ellipse2 both map to ellipse. Modes not listed give unknown.
        /// </summary>
        private ShapeType EditModeToShapeType(EditMode mode)
        {
            ShapeType shapeType = ShapeType.unknown;
            switch (mode)
            {
                case EditMode.point:
                    shapeType = ShapeType.point;
                    break;
                case EditMode.line:
                    shapeType = ShapeType.line;
                    break;
                case EditMode.ellipse:
                case EditMode.ellipse2:
                    shapeType = ShapeType.ellipse;
                    break;
                case EditMode.arc:
                    shapeType = ShapeType.arc;
                    break;
            }
            return shapeType;
        }

        /// <summary>
        /// A point shape always snaps as onepoint. The second stage of an ellipse made in ellipse2
        /// mode snaps as arcpoint instead of endpoint. Statuses that are not listed give unknown.
        /// </summary>
        private SnapPointType GetSnapPointType(JgShape shape)
        {
            SnapPointType snapType = SnapPointType.unknown;

            if (shape.ShapeType == ShapeType.point) snapType = SnapPointType.onepoint;
            else
            {
                switch (shape.EditStatus)
                {
                    case EditStatus.edit1:
                    case EditStatus.move1:
                        snapType = SnapPointType.startpoint;
                        break;
                    case EditStatus.edit2:
                    case EditStatus.move2:
                        snapType = SnapPointType.endpoint;
                        if (AppSettings.ActiveEditMode == EditMode.ellipse2)
                            snapType = SnapPointType.arcpoint;
                        break;
                    case EditStatus.move3:
                    case EditStatus.edit3:
                        snapType = SnapPointType.arcpoint;
                        break;
                }
            }
            return snapType;
        }

        /* パスオブジェクトを更新 */
        public void UpdateOnePath(JgShape shape)
        {
            if (shape == null) return;

            double p1x = 0, p1y = 0;
            double p2x = 0, p2y = 0;
            double p3x = 0, p3y = 0;

            p1x = JgScale.MmToPixel(shape.Pt1.X, true);
            p1y = JgScale.MmToPixel(shape.Pt1.Y, false);
            // Line, ellipse and arc convert Pt2 and Pt3 the same way. Points and any other type
            // pass 0 for them.
            if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.ellipse)
            {
                p2x = JgScale.MmToPixel(shape.Pt2.X, true);
                p2y = JgScale.MmToPixel(shape.Pt2.Y, false);
                p3x = JgScale.MmToPixel(shape.Pt3.X, true);
                p3y = JgScale.MmToPixel(shape.Pt3.Y, false);
            }
            else if (shape.ShapeType == ShapeType.arc)
            {
                p2x = JgScale.MmToPixel(shape.Pt2.X, true);
                p2y = JgScale.MmToPixel(shape.Pt2.Y, false);
                p3x = JgScale.MmToPixel(shape.Pt3.X, true);
                p3y = JgScale.MmToPixel(shape.Pt3.Y, false);
            }
            shape.UpdateShape(p1x, p1y, p2x, p2y, p3x, p3y, m_execimgStroke);

            // The tool offset outline is updated only for shapes that have one, from their
            // ToolOffset points, with the same type rules as above.
            if (shape.IsToolOffset == true)
            {
                p1x = JgScale.MmToPixel(shape.ToolOffsetPt1.X, true);
                p1y = JgScale.MmToPixel(shape.ToolOffsetPt1.Y, false);
                if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.ellipse)
                {
                    p2x = JgScale.MmToPixel(shape.ToolOffsetPt2.X, true);
                    p2y = JgScale.MmToPixel(shape.ToolOffsetPt2.Y, false);
                    p3x = JgScale.MmToPixel(shape.ToolOffsetPt3.X, true);
                    p3y = JgScale.MmToPixel(shape.ToolOffsetPt3.Y, false);
                }
                else if (shape.ShapeType == ShapeType.arc)
                {
                    p2x = JgScale.MmToPixel(shape.ToolOffsetPt2.X, true);
                    p2y = JgScale.MmToPixel(shape.ToolOffsetPt2.Y, false);
                    p3x = JgScale.MmToPixel(shape.ToolOffsetPt3.X, true);
                    p3y = JgScale.MmToPixel(shape.ToolOffsetPt3.Y, false);
                }
                shape.UpdateShapeOffset(p1x, p1y, p2x, p2y, p3x, p3y);
            }

            // Runs last, after the main and offset geometry have been updated.
            shape.UpdateDrawBrush();
        }

        /// <summary>
        /// Refreshes only the tooltip slot at a broken joint: _shape1's end slot and _shape2's
        /// start slot. Null is passed for the other three slots. Null shapes and types other than
        /// line and arc are skipped.
        /// </summary>
        public void UpdateTooltipsPair(JgShape _shape1, JgShape _shape2)
        {
            if (_shape1 != null)
            {
                if (_shape1.ShapeType == ShapeType.line || _shape1.ShapeType == ShapeType.arc)
                {
                    if (_shape1.Pt2.Extend != null)
                    {
                        string proName = getTooltipName(_shape1.Pt2);
                        _shape1.SetTooltipData(null, proName, null, null);
                    }
                }
            }
            if (_shape2 != null)
            {
                if (_shape2.ShapeType == ShapeType.line || _shape2.ShapeType == ShapeType.arc)
                {
                    if (_shape2.Pt1.Extend != null)
                    {
                        string proName = getTooltipName(_shape2.Pt1);
                        _shape2.SetTooltipData(proName, null, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds tooltip names for all main shapes from the name table. An empty or missing
        /// table leaves the current tooltips as they are.
        /// </summary>
        public void UpdateTooltips()
        {
            if (_nameList == null || _nameList.Count == 0)
            {
                return;
            }

            foreach (JgShape shape in jgShapeList)
            {
                // 経由点 ==> プロセス名(TypeNo==1) に差し替える。スターシーではない限りには経由点は反映しない。
                string points = string.Empty;
                string stopPositionProNameforMakerLine = string.Empty;
                string passPositionProNameforStarcy = string.Empty;
                string centralPositionProName = string.Empty;

                switch (shape.ShapeType)
                {
                    // A point fills only the fourth slot, and its stop slot stays empty.
                    case ShapeType.point:
                        points = getTooltipName(shape.Pt1);
                        stopPositionProNameforMakerLine = string.Empty;
                        break;
                    case ShapeType.line:
                        stopPositionProNameforMakerLine = getTooltipName(shape.Pt1);
                        passPositionProNameforStarcy = getTooltipName(shape.Pt2);
                        break;
                    case ShapeType.ellipse:
                        stopPositionProNameforMakerLine = getTooltipName(shape.Pt1);
                        passPositionProNameforStarcy = string.Empty;
                        break;
                    case ShapeType.arc:
                        stopPositionProNameforMakerLine = getTooltipName(shape.Pt1);
                        // Only an arc fills the central slot, from Pt3.
                        centralPositionProName = getTooltipName(shape.Pt3);
                        passPositionProNameforStarcy = getTooltipName(shape.Pt2);
                        break;
                    // Unknown shape types keep their current tooltip.
                    default:
                        continue;
                }

                shape.SetTooltipData(stopPositionProNameforMakerLine, passPositionProNameforStarcy, centralPositionProName, points);
            }
        }

        /// <summary>
        /// Finds the first name entry whose No matches the point's TypeNo. A non-empty TypeName
        /// wins over the language-specific names. If there is no Extend or no match, the result is
        /// an empty string.
        /// </summary>
        private string getTooltipName(JgPoint point)
        {
            if (point.Extend == null) return string.Empty;
            int typeid = point.Extend.TypeNo;
            int count = _nameList.Count;
            int num;
            for (num = 0; num < count; num++)
            {
                _pointnamedata name = _nameList[num];
                if (typeid == name.No)
                {
                    if (!string.IsNullOrEmpty(name.TypeName))
                    {
                        return name.TypeName;
                    }
                    else
                    {
                        // Only the Japanese language setting selects NameJp. Any other setting
                        // selects NameEn.
                        if (fenvovo.Properties.Settings.Default.appLanguage == CultureString.JPNString)
                        {
                            return name.NameJp;
                        }
                        return name.NameEn;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps a WPF Path back to its shape by checking the main, start, end and arc parts. Main
        /// shapes are searched before support shapes, and import shapes are never matched. Returns
        /// null for a null or unknown path.
        /// </summary>
        private JgShape GetJgShapeFromPath(System.Windows.Shapes.Path path)
        {
            if (path == null) return null;

            JgShape targetShape = null;
            foreach (JgShape sh in jgShapeList)
            {
                if (path.Equals(sh.PathMain) || path.Equals(sh.PathStartPoint) || path.Equals(sh.PathEndPoint) || path.Equals(sh.PathArcPoint))
                {
                    targetShape = sh;
                    break;
                }
            }
            if (targetShape == null)
            {
                foreach (JgShape sh in jgSupportShapeList)
                {
                    if (path.Equals(sh.PathMain) || path.Equals(sh.PathStartPoint) || path.Equals(sh.PathEndPoint) || path.Equals(sh.PathArcPoint))
                    {
                        targetShape = sh;
                        break;
                    }
                }
            }

            return targetShape;
        }

        /// <summary>
        /// Returns the neighbour of _baseShape in the active layer's list, or null if the active
        /// layer is not main or support, the shape is not in that list, or it sits at the list's
        /// edge. The out index stays -1 only in the layer case. Otherwise it holds the shape's
        /// position, even when no neighbour exists.
        /// </summary>
        private JgShape GetPrevNextJgShape(JgShape _baseShape, bool isNext, ref int _baseShapeIndex)
        {
            _baseShapeIndex = -1;
            List<JgShape> _targetJgShapeList = null;
            if (AppSettings.ActiveLayer == LayerType.main)
            {
                _targetJgShapeList = jgShapeList;
            }
            else if (AppSettings.ActiveLayer == LayerType.support)
            {
                _targetJgShapeList = jgSupportShapeList;
            }
            else
            {
                return null;
            }

            _baseShapeIndex = _targetJgShapeList.IndexOf(_baseShape);
            if (_baseShapeIndex < 0)
            {
                return null;
            }

            if (isNext)
            {
                if (_baseShapeIndex + 1 < _targetJgShapeList.Count)
                {
                    return _targetJgShapeList[_baseShapeIndex + 1];
                }
            }
            else
            {
                if (_baseShapeIndex - 1 >= 0)
                {
                    return _targetJgShapeList[_baseShapeIndex - 1];
                }
            }
            return null;
        }

        public double ExecimgStroke
        {
            get { return m_execimgStroke; }
            set { m_execimgStroke = value; }
        }

        /// <summary>
        /// Copies the project's tool settings into ToolShapeInfo and derives the stroke width.
        /// Rectangle and oval tools get a full tool outline. Circle and any unknown type only get a
        /// stroke width. UpdatePaths relies on the half sizes set here to widen the viewport.
        /// </summary>
        public void SetExecimgStroke()
        {
            ToolShapeInfo.Shape_Type = ProjectMng.ToolShape_Type;
            switch (ToolShapeInfo.Shape_Type)
            {
                case ToolShapeType.RECTANGLE:
                case ToolShapeType.OVAL:
                    {
                        // ツールオフセット設定
                        ToolShapeInfo.IsShow = ProjectMng.ToolIsShow;
                        // The tool outline is shown only on the main layer, and only if the
                        // project enables it.
                        ToolShapeInfo.IsShow &= (AppSettings.ActiveLayer == LayerType.main) ? true : false;

                        double width = ProjectMng.ToolWidth;
                        double height = ProjectMng.ToolHeight;
                        double mountangle = ProjectMng.ToolMountingAangle;

                        // For an oval, only the straight part between the round ends is drawn. For
                        // example, width 4 and height 10 give 6, while width 10 and height 4 give
                        // 0.
                        if (ToolShapeType.OVAL == ProjectMng.ToolShape_Type)
                        {
                            height = height < width ? 0 : height - width;
                        }

                        // Taking the difference from the pixel position of 0 mm removes any canvas
                        // offset, and Abs keeps the size positive on a flipped axis.
                        double toolWidthPx = Math.Abs(JgScale.MmToPixel(width, true) - JgScale.MmToPixel(0, true));
                        double toolHeightPx = Math.Abs(JgScale.MmToPixel(height, false) - JgScale.MmToPixel(0, false));

                        ToolShapeInfo.DrawWidth = toolWidthPx;
                        ToolShapeInfo.DrawHeight = toolHeightPx;
                        // 上記の変数は線ツールを移動表示するときの描画オフセットに利用する。
                        ToolShapeInfo.DrawWidth_d2 = toolWidthPx / 2.0;
                        ToolShapeInfo.DrawHeight_d2 = toolHeightPx / 2.0;

                        // These keep the raw project sizes. The oval height reduction applies only
                        // to the pixel draw sizes.
                        ToolShapeInfo.Width = ProjectMng.ToolWidth;
                        ToolShapeInfo.Height = ProjectMng.ToolHeight;
                        ToolShapeInfo.MountingAangle = ProjectMng.ToolMountingAangle;
                        ToolShapeInfo.ViewLevel = ProjectMng.ToolViewLevel;

                        // A round cap is used for oval tools only. The caps supply the round ends
                        // that were removed from the height.
                        System.Windows.Media.PenLineCap _lineCap = (ToolShapeType.OVAL == ProjectMng.ToolShape_Type)
                                                                    ? System.Windows.Media.PenLineCap.Round
                                                                    : System.Windows.Media.PenLineCap.Flat;
                        ToolShapeInfo.LineCap = _lineCap;

                        // The stroke is at least one pixel, even for a zero tool width.
                        ExecimgStroke = Math.Max(toolWidthPx, 1.0);
                    }
                    break;

                case ToolShapeType.CIRCLE:
                default:
                    {
                        // Circle and unknown tools hide the tool outline and leave DrawWidth and
                        // DrawHeight unchanged.
                        ToolShapeInfo.IsShow = false;

                        // Same offset-free pixel length as above, taken from ToolSize. There is no
                        // one-pixel minimum here.
                        ExecimgStroke = Math.Abs(JgScale.MmToPixel(ProjectMng.ToolSize, true) - JgScale.MmToPixel(0, true));
                    }
                    break;
            }
        }
    }
}
