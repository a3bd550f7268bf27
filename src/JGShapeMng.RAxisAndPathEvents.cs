/*
 * Sets shapes' R axis values in bulk from their geometry, and handles mouse and context-menu input
 * on the shapes' WPF paths. The R pass runs in three steps inside one undo record. First a
 * tentative value for every shape is written to its MirrorShape. Then the selected shapes are
 * committed, with each joint to a neighbour placed halfway across the gap. Last, every shape's R
 * is clipped to ±720. The path handlers share the isDrag, isMoved and dragOffset fields: a left
 * press starts a drag, moves feed MovePathsDrag or ToolOffsetDrag, and a button-up or a lost
 * capture ends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Ink;

namespace fenvovo
{
    internal partial class JGShapeMng {

        #region RaSys

        /// <summary>
        /// Recomputes R values from each shape's geometry plus rAxis_offset and commits them to the
        /// selected shapes, though the clip step can still change any shape. Every tentative value
        /// is computed before any is committed because DirMedianSettingRAxis_item reads its
        /// neighbours' MirrorShape values; committing shape by shape would leave later shapes
        /// reading neighbours that were never computed. The warning box appears after the undo
        /// record is closed.
        /// </summary>
        public void DirMedianSettingRAxis(double rAxis_offset) {

            // Reset here and set only by the clip step, so the warning reflects this call alone.
            isOutOfRange_RAxis = false;
            // isTmp is true in every branch, so this pass writes only to MirrorShape, records no
            // undo and leaves the shapes' own R values untouched; shape types other than line and
            // arc get the offset alone on all three points.
            Action<JgShape, double> calcRAxis = (shape, rOffset) => {

                bool isTmp = true;
                switch (shape.ShapeType) {
                    case ShapeType.point:
                    default:
                        SetCommonRAxisValue(shape, rOffset, isTmp);
                        break;

                    case ShapeType.line:
                        CalcSettingRAxis_line(shape, rOffset, isTmp);
                        break;

                    case ShapeType.arc:
                        CalcSettingRAxis_arc(shape, rOffset, isTmp);
                        break;
                }
            };

            Action<JgShape> clip = shape => {

                // The limit is on magnitude: 800 becomes 720 and -900 becomes -720, while exactly
                // 720 is kept.
                Func<double, bool> need_clip = r => ((720.0 < (Math.Abs(r))) ? true : false);
                // isClip is captured by calc_clip, so one out-of-range point makes all three
                // values be written back, the in-range ones unchanged.
                bool isClip = false;
                Func<double, double> calc_clip = r => {
                    isClip = true;
                    return (720.0 * Math.Sign(r));
                };

                // Clipping reads the committed Pt values, not the mirror, so it covers values just
                // written by the item step as well as the existing R of unselected shapes.
                double r1 = shape.Pt1.R;
                double r2 = shape.Pt2.R;
                double r3 = shape.Pt3.R;

                if (need_clip(r1)) { r1 = calc_clip(r1); }
                if (need_clip(r2)) { r2 = calc_clip(r2); }
                if (need_clip(r3)) { r3 = calc_clip(r3); }

                if (isClip) {
                    ModifyShapeRAxis(shape, r1, r2, r3);
                    isOutOfRange_RAxis = true;
                }
            };

            try {

                // Everything up to EndOperationRecord in the finally block lands in one undo
                // record, the mismatch operation included.
                undoMng.BeginOperationRecord();

                List<JgShape> shapes = jgShapeList;
                // Runs on every shape, selected or not, since unselected neighbours' mirror values
                // feed the joint averaging.
                shapes.ForEach(shape => calcRAxis(shape, rAxis_offset));

                // ToList fixes the selection first; shapes are committed in list order, so a
                // selected shape sees a selected predecessor's end already committed.
                shapes.Where(shape => shape.IsSelected).ToList().ForEach(DirMedianSettingRAxis_item);

                shapes.ForEach(clip);

            } catch (System.Exception ex) {
                Console.WriteLine("err JgShapMng.ModifySelectShapeRAxis");
                throw ex;

            } finally {
                // Runs even when the exception is rethrown, so connection state and paths are
                // refreshed after a partial change.
                IsEditedProj = true;
                ConfirmConnectState();
                UpdatePaths();
                
                // MISMATCH操作の記録
                if (!isMisMatchWithCPoints) {
                    // The operation receives the flag's current value and true before the flag is
                    // set, and is recorded only while the flag was still false.
                    MismatchOperation mismatchOp = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                    if (mismatchOp != null) {
                        mismatchOp.SetOperationData(this.isMisMatchWithCPoints, true);
                        this.isMisMatchWithCPoints = true;
                        undoMng.PushUndoOperation();
                    }
                }
                undoMng.EndOperationRecord();
            }

            // Sits after the finally block, so the box is not shown when an exception propagated.
            if (isOutOfRange_RAxis) {
                string caption = Properties.Resources.DlgBulkSettingRAxisTitle;
                string strMessage = Properties.Resources.DlgBulkSettingRAxisOutOfRange;
                MessageBoxButton ok = MessageBoxButton.OK;
                MessageBoxImage warning = System.Windows.MessageBoxImage.Warning;
                MessageBox.Show(strMessage, caption, ok, warning);
            }
            return;
        }

        /// <summary>
        /// Commits one selected shape from its MirrorShape values and closes the gaps at its
        /// connected ends. At a start joint with an unselected previous shape, that shape's end
        /// moves halfway from its tentative end toward this shape's tentative start: previous end
        /// 10 and this start 30 give diffR 20 and a joint at 20. At an end joint, r2 moves by half
        /// the gap to the next tentative start. A start-connected shape must have a predecessor, as
        /// shapes[shapeIndex - 1] is read.
        /// </summary>
        protected void DirMedianSettingRAxis_item(JgShape shape) {

            List<JgShape> shapes = jgShapeList;
            int shapeIndex = shapes.IndexOf(shape);

            double r1 = shape.MirrorShape.Pt1.R;
            double r2 = shape.MirrorShape.Pt2.R;
            double r3 = shape.MirrorShape.Pt3.R;

            if (shape.IsConnectStartSide) {
                JgShape prevShape = shapes[shapeIndex - 1];
                if (!prevShape.IsSelected) {
                    double prevR1 = prevShape.Pt1.R;
                    double prevR2 = prevShape.Pt2.R;
                    double prevR3 = prevShape.Pt3.R;
                    
                    double prevEndR = JgUtility.HalfRoundDeg(prevShape.MirrorShape.Pt2.R);
                    double thisStartR = JgUtility.HalfRoundDeg(shape.MirrorShape.Pt1.R);
                    double diffR = JgUtility.HalfRoundDeg(thisStartR - prevEndR);

                    prevR2 = prevEndR + diffR / 2.0;

                    ModifyShapeRAxis(prevShape, prevR1, prevR2, prevR3);
                }

                // r1 is taken from the previous shape's committed Pt2.R, not from the computed
                // joint, so the two shapes meet exactly, even when the previous shape was selected
                // and committed earlier in list order. AdjustShapeRAxis then brings r2 and r3 into
                // r1's winding.
                r1 = prevShape.Pt2.R;
                AdjustShapeRAxis(shape, ref r1, ref r2, ref r3);
            }

            // The count check lets the last shape in the list skip end-side joining even when
            // flagged; it then takes the else branch and is committed unchanged.
            if (shape.IsConnectEndSide && shapeIndex + 1 < shapes.Count) {
                JgShape nextShape = shapes[shapeIndex + 1];

                double endR = JgUtility.HalfRoundDeg(shape.MirrorShape.Pt2.R);
                double nextStartR = JgUtility.HalfRoundDeg(nextShape.MirrorShape.Pt1.R);
                double diffR = JgUtility.HalfRoundDeg(nextStartR - endR);

                // Example: a tentative end of 100 and a next tentative start of 120 give diffR 20,
                // so r2 grows by 10.
                r2 += diffR / 2.0;

                ModifyShapeRAxis(shape, r1, r2, r3);

                if (!nextShape.IsSelected) {

                    // The unselected next shape keeps its own end and middle; only its start moves
                    // to the joint just committed.
                    r1 = shape.Pt2.R;
                    r2 = nextShape.Pt2.R;
                    r3 = nextShape.Pt3.R;

                    ModifyShapeRAxis(nextShape, r1, r2, r3);
                }
            }
            else {
                ModifyShapeRAxis(shape, r1, r2, r3);
            }
        }

        /// <summary>
        /// Gives a line one R for all three points: the direction angle from Pt1 to Pt2, signed by
        /// HV, plus the offset, passed through HalfRoundDeg. With HV 1 and offset 0, Pt1 (0,0) and
        /// Pt2 (0,10) give 90; with HV -1 they give -90.
        /// </summary>
        protected void CalcSettingRAxis_line(JgShape shape, double rAxis_offset, bool isTmp = false) {

            double rAxis_ofs = rAxis_offset;

            // HV is +1 or -1, the product of three project flags; a non-horizontal X axis and each
            // reversal flag flip the sign, so two flips cancel.
            int HV = (ProjectMng.IsAxisHorizontalX ? 1 : -1) * (ProjectMng.IsNeedReverseHorizontal ? -1 : 1) * (ProjectMng.IsNeedReverseVertical ? -1 : 1);

            double dX = (shape.Pt2.X - shape.Pt1.X);                    // startptからendptへのベクトル
            double dY = (shape.Pt2.Y - shape.Pt1.Y);
            double rad = JgUtility.Rad_to_Deg(Math.Atan2(dY, dX));      // 方向角
            rad = JgUtility.HalfRoundDeg((rad * HV) + rAxis_ofs);
            SetCommonRAxisValue(shape, rad, isTmp);
            return;
        }

        /// <summary>
        /// Gives each arc point its own R: the angle of the point seen from the arc's centre,
        /// signed by HV and turned by the offset less 90, so the value is perpendicular to the
        /// radius. Counter-clockwise arcs get a further 180, making them +90 overall against -90
        /// for clockwise ones. Afterwards the middle and end are shifted by a full turn where
        /// needed so that the values follow the arc's direction.
        /// </summary>
        protected void CalcSettingRAxis_arc(JgShape shape, double rAxis_offset, bool isTmp = false) {

            double center_x = 0.0;
            double center_y = 0.0;
            JgMath.CenterFrom3pt(
                shape.Pt1.X, shape.Pt1.Y,
                shape.Pt2.X, shape.Pt2.Y,
                shape.Pt3.X, shape.Pt3.Y,
                ref center_x, ref center_y
            );

            double dX1 = shape.Pt1.X - center_x;        // 回転中心 -> startptへのベクトル
            double dX2 = shape.Pt2.X - center_x;        // 回転中心 -> endptへのベクトル
            double dX3 = shape.Pt3.X - center_x;        // 回転中心 -> midptへのベクトル

            double dY1 = shape.Pt1.Y - center_y;
            double dY2 = shape.Pt2.Y - center_y;
            double dY3 = shape.Pt3.Y - center_y;

            double rad1 = JgUtility.Rad_to_Deg(Math.Atan2(dY1, dX1));       // Axis = 正転方向指向角
            double rad2 = JgUtility.Rad_to_Deg(Math.Atan2(dY2, dX2));
            double rad3 = JgUtility.Rad_to_Deg(Math.Atan2(dY3, dX3));

            double axis_ofs = rAxis_offset - 90.0;

            int HV = (ProjectMng.IsAxisHorizontalX ? 1 : -1) * (ProjectMng.IsNeedReverseHorizontal ? -1 : 1) * (ProjectMng.IsNeedReverseVertical ? -1 : 1);
            rad1 = (rad1 * HV) + axis_ofs;
            rad2 = (rad2 * HV) + axis_ofs;
            rad3 = (rad3 * HV) + axis_ofs;

            bool isClockWise = shape.GetArcIsClockWise(false);
            if (!isClockWise) {
                rad1 += 180.0;
                rad2 += 180.0;
                rad3 += 180.0;
            }

            rad1 = JgUtility.HalfRoundDeg(rad1);
            rad2 = JgUtility.HalfRoundDeg(rad2);
            rad3 = JgUtility.HalfRoundDeg(rad3);

            // Clockwise example: folded start -150, middle 160 and end 80 give middle -200 and
            // then end -280, falling from start to end. Counter-clockwise: start 150, middle -160
            // and end -80 give middle 200 and end 280.
            if (isClockWise) {
                if (rad1 < rad3) { rad3 -= 360.0; }
                if (rad3 < rad2) { rad2 -= 360.0; }
            }
            else {
                if (rad1 > rad3) { rad3 += 360.0; }
                if (rad3 > rad2) { rad2 += 360.0; }
            }

            // Written with isTmp, which the bulk pass sets, so only the mirror changes.
            ModifyShapeRAxis(shape, rad1, rad2, rad3, isTmp);
        }


        /// <summary>
        /// Puts one value on all three points; used for lines and, in the bulk pass, for any shape
        /// that is neither a line nor an arc.
        /// </summary>
        protected void SetCommonRAxisValue(JgShape shape, double rAxisValue, bool isTmp = false) {
            double r = rAxisValue;
            ModifyShapeRAxis(shape, r, r, r, isTmp);
        }

        /// <summary>
        /// With isTmp, writes the mirror only and records nothing. Otherwise, values exactly equal
        /// to the current ones are skipped. A change is committed through a MoveOperation:
        /// SetOperationData is called with true before the values change and with false after, then
        /// the operation is pushed. When the undo manager hands back no MoveOperation, the shape is
        /// left unchanged.
        /// </summary>
        protected void ModifyShapeRAxis(JgShape shape, double r1, double r2, double r3, bool isTmp = false) {
            if (isTmp) {
                shape.MirrorShape.Pt1.R = r1;
                shape.MirrorShape.Pt2.R = r2;
                shape.MirrorShape.Pt3.R = r3;
                return;
            }

            // 250724 変更が無い場合は無視
            if (shape.Pt1.R == r1 && shape.Pt2.R == r2 && shape.Pt3.R == r3)
                return;

            MoveOperation moveOp = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
            if (moveOp == null) { return; }

            try {
                List<JgShape> shapes = jgShapeList;
                int shapeIndex = shapes.IndexOf(shape);
                bool isConnectS = shape.IsConnectStartSide;
                bool isConnectE = shape.IsConnectEndSide;

                moveOp.SetOperationData(true, shapeIndex, shape, true, isConnectS, isConnectE, this);

                shape.Pt1.R = r1;
                shape.Pt2.R = r2;
                shape.Pt3.R = r3;

                moveOp.SetOperationData(false, shapeIndex, shape, true, false, false, this);

                undoMng.PushUndoOperation();

            } catch (System.Exception e) {
                throw e;
            }
            return;
        }

        /// <summary>
        /// Brings r2 and r3 into the same winding as a newly pinned r1, so a shape's span is kept
        /// when its start moves to a joint. Values that are all equal are returned untouched, and a
        /// point has nothing to align.
        /// </summary>
        protected void AdjustShapeRAxis(JgShape shape, ref double r1, ref double r2, ref double r3) {
            if (r1 == r2 && r2 == r3)
                return;

            switch (shape.ShapeType) {

                case ShapeType.point: {
                        return;
                    }

                case ShapeType.line: {
                        // Example: r1 370 from the joint and r2 20: the difference -350 folds to
                        // 10, so r2 becomes 380, next to r1 rather than a full turn away.
                        r2 = JgUtility.HalfRoundDeg(r2 - r1) + r1;
                        r3 = JgUtility.HalfRoundDeg(r3 - r1) + r1;
                        break;
                    }

                // An arc is shifted as a whole so that its span stays as computed: newStartR, the
                // joint r1 plus the other half of the gap, is the arc's own tentative start in r1's
                // winding. Example: previous end 380 and tentative start 40, end 100 and middle 70
                // give the joint 390, newStartR 400, end 460 and middle 430. This case reads
                // shapeIndex - 1, so a previous shape must exist.
                case ShapeType.arc: {
                        List<JgShape> shapes = jgShapeList;
                        int shapeIndex = shapes.IndexOf(shape);
                        JgShape prevShape = shapes[(shapeIndex - 1)];

                        double prevEndR = prevShape.MirrorShape.Pt2.R;
                        double thisStartR = shape.MirrorShape.Pt1.R;
                        double diffR = JgUtility.HalfRoundDeg(thisStartR - prevEndR);

                        double newStartR = r1 + diffR / 2.0;

                        double oriStartR = shape.MirrorShape.Pt1.R;
                        double oriEndR = shape.MirrorShape.Pt2.R;
                        double oriMidR = shape.MirrorShape.Pt3.R;

                        r2 = oriEndR - oriStartR + newStartR;
                        r3 = oriMidR - oriStartR + newStartR;

                        break;
                    }
            }
        }

        #endregion

        /// <summary>
        /// Hooks one shape path into the handlers below, which share isDrag, isMoved and dragOffset
        /// across all paths. menuContextPath is assigned as it stands, so CreateContextMenu must
        /// have built the menu first.
        /// </summary>
        private void RegisterPathEvent(Path path) {
            path.MouseMove += new MouseEventHandler(path_MouseMove);
            path.MouseEnter += new MouseEventHandler(path_MouseEnter);
            path.MouseLeave += new MouseEventHandler(path_MouseLeave);
            path.MouseLeftButtonDown += new MouseButtonEventHandler(path_MouseLeftButtonDown);
            path.MouseLeftButtonUp += new MouseButtonEventHandler(path_MouseLeftButtonUp);
            path.LostMouseCapture += new MouseEventHandler(path_LostMouseCapture);
            // A right click opens the shape menu; path_ContextMenuOpening picks the shape first.
            path.ContextMenu = menuContextPath;
            path.ContextMenuOpening += new ContextMenuEventHandler(path_ContextMenuOpening);
        }

        /// <summary>
        /// Remembers the right-clicked shape for the Property item. A shape outside the selection
        /// becomes the only selected shape, so Cut, Copy and Delete act on it too. The menu opens
        /// only on a shape's own paths and only where a left click selects.
        /// </summary>
        private void path_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            currrentShapeForContextMenu = GetJgShapeFromPath(sender as Path);
            if (currrentShapeForContextMenu == null || AppSettings.IsPointChanging
                || (AppSettings.ActiveEditMode != EditMode.edit && AppSettings.ActiveEditMode != EditMode.tooloffset)) {
                e.Handled = true;
                return;
            }
            if (!currrentShapeForContextMenu.IsSelected) {
                SetSelectAllShapes(false, LayerType.none);
                SetSelect(currrentShapeForContextMenu, true, false, false);
                UpdateSelectionState();
                UpdateRenderBitmapFromShapeMng();
            }
        }

        /// <summary>
        /// Builds the single menu shared by every registered path: Cut, Copy, Paste, Delete, a
        /// separator and Property. Only Property uses the shape remembered when the menu opened;
        /// the other items call the manager's selection methods and PasteShapes.
        /// </summary>
        private void CreateContextMenu() {
            menuContextPath = new ContextMenu();

            MenuItem menuItemCut = new MenuItem();
            MenuItem menuItemCopy = new MenuItem();
            MenuItem menuItemPaste = new MenuItem();
            MenuItem menuItemDelete = new MenuItem();
            Separator separator = new Separator();
            MenuItem menuItemProperty = new MenuItem();

            menuItemCut.Header = Properties.Resources.ContextMenuCut;
            menuItemCopy.Header = Properties.Resources.ContextMenuCopy;
            menuItemPaste.Header = Properties.Resources.ContextMenuPaste;
            menuItemDelete.Header = Properties.Resources.ContextMenuDelete;
            menuItemProperty.Header = Properties.Resources.ContextMenuShapeProperty;

            menuItemCut.Click += new RoutedEventHandler(menuItemCut_Click);
            menuItemCopy.Click += new RoutedEventHandler(menuItemCopy_Click);
            menuItemPaste.Click += new RoutedEventHandler(menuItemPaste_Click);
            menuItemDelete.Click += new RoutedEventHandler(menuItemDelete_Click);
            menuItemProperty.Click += new RoutedEventHandler(menuItemProperty_Click);

            menuContextPath.Items.Add(menuItemCut);
            menuContextPath.Items.Add(menuItemCopy);
            menuContextPath.Items.Add(menuItemPaste);
            menuContextPath.Items.Add(menuItemDelete);
            menuContextPath.Items.Add(separator);
            menuContextPath.Items.Add(menuItemProperty);
        }

        /// <summary>
        /// Hover feedback while no point is being changed; any exception is logged and swallowed.
        /// In edit and tool-offset modes, a RectangleGeometry path of a shape that is not a point
        /// gets the Cross cursor, and every other path gets SizeAll; other modes leave the cursor
        /// alone.
        /// </summary>
        private void path_MouseEnter(object sender, MouseEventArgs e) {
            try {
                if (AppSettings.IsPointChanging) { return; }

                Path path = sender as Path;
                JgShape shape = GetJgShapeFromPath(path);
                if (shape == null) { return; }

                shape.MouseEnterPath(path);

                if (AppSettings.ActiveEditMode == EditMode.edit || AppSettings.ActiveEditMode == EditMode.tooloffset) {
                    if (shape.ShapeType != ShapeType.point && path.Data is RectangleGeometry) {
                        canvasMng.SetCursor(Cursors.Cross);
                    }
                    else {
                        canvasMng.SetCursor(Cursors.SizeAll);
                    }
                }
            } catch (System.Exception) {
                Console.WriteLine("err path_MouseEnter");
            }
        }

        /// <summary>
        /// The cursor goes back to Arrow in every mode, even when the path belongs to no shape.
        /// </summary>
        private void path_MouseLeave(object sender, MouseEventArgs e) {
            try {
                if (AppSettings.IsPointChanging) { return; }

                Path path = sender as Path;
                JgShape shape = GetJgShapeFromPath(path);
                if (shape != null) {
                    shape.MouseLeavePath();
                }
                canvasMng.SetCursor(Cursors.Arrow);
            } catch (System.Exception) {
                Console.WriteLine("err path_MouseLeave");
            }
        }

        /// <summary>
        /// WPF raises this twice for a double click, first with ClickCount 1 and then with 2, so
        /// the single-click handling always runs before the double-click handling; a third quick
        /// click is ignored.
        /// </summary>
        private void path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (AppSettings.IsPointChanging) { return; }

            if (e.ClickCount == 1) {
                path_MouseLeftSingleClick(sender, e);
                return;
            }
            if (e.ClickCount == 2) {
                path_MouseLeftDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Handles a single press by mode. Auto-arc mode ends here whether or not an arc was made.
        /// In the point-type modes the joint type is changed, and the mode check further down then
        /// returns. In edit and tool-offset modes the press updates the selection and starts a
        /// drag.
        /// </summary>
        private void path_MouseLeftSingleClick(object sender, MouseButtonEventArgs e) {
            UIElement element = sender as UIElement;
            Path path = element as Path;
            try {
                if (AppSettings.ActiveEditMode == EditMode.autoArc) {
                    if (canCreateAutoArc(path)) {
                        // Holding Ctrl skips the dialog and reuses the saved radius; a cancelled
                        // dialog creates nothing and leaves the saved radius unchanged.
                        if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl)) {
                            AutoArcRadiusDlg dlg = new AutoArcRadiusDlg();
                            dlg.Owner = Application.Current.MainWindow;
                            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            dlg.tbRadius.Text = Properties.Settings.Default.autoArcRadius.ToString(ParseInfo.Culture);
                            bool? result = dlg.ShowDialog();
                            if (result != true) { return; }
                            // The parsed radius is stored before CreateAutoArc, so the next Ctrl
                            // click reuses it.
                            Properties.Settings.Default.autoArcRadius = JgUtility.ParseStrToDouble(dlg.tbRadius.Text);
                        }
                        CreateAutoArc(path, Properties.Settings.Default.autoArcRadius);
                    }
                    return;
                }

                if (AppSettings.ActiveEditMode == EditMode.changeToPassingPoint || AppSettings.ActiveEditMode == EditMode.changeToStopPoint) {
                    changePointType(path);
                }

                if (AppSettings.ActiveEditMode != EditMode.edit && AppSettings.ActiveEditMode != EditMode.tooloffset) { return; }

                JgShape shape = GetJgShapeFromPath(path);
                if (shape == null) { return; }

                bool isShift = false;
                bool isCtrl = false;
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) {
                    isShift = true;
                }
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) {
                    isCtrl = true;
                }

                isMoveKeepConnect = false;
                JgShape connectShape = null;
                EditStatus connectStatus = EditStatus.yet;
                EditStatus status = shape.GetEditStatusByPath(path);

                // Pressing the start handle of a start-connected line or arc pairs it with the
                // previous shape's end handle, and the end handle of an end-connected one pairs
                // with the next shape's start handle, so the joint is dragged as one point.
                if (shape.ShapeType == ShapeType.line || shape.ShapeType == ShapeType.arc) {
                    if (status == EditStatus.move1 && shape.IsConnectStartSide) {
                        int prevIndex = 0;
                        connectShape = GetPrevNextJgShape(shape, false, ref prevIndex);
                        connectStatus = EditStatus.move2;
                    }
                    else if (status == EditStatus.move2 && shape.IsConnectEndSide) {
                        int nextIndex = 0;
                        connectShape = GetPrevNextJgShape(shape, true, ref nextIndex);
                        connectStatus = EditStatus.move1;
                    }
                }

                // The joint is dragged as a pair only when neither shape is selected; otherwise
                // the press acts on the selection as usual.
                if (connectShape != null && !shape.IsSelected && !connectShape.IsSelected) {
                    isMoveKeepConnect = true;
                }
                else {
                    connectShape = null;
                    connectStatus = EditStatus.yet;
                }

                // Without Shift or Ctrl, pressing an unselected shape replaces the selection,
                // while pressing a selected one leaves the selection as it is, so the whole set
                // can be dragged. With a modifier the press toggles the shape. A joint drag leaves
                // the selection untouched.
                if (!isMoveKeepConnect) {
                    if (!shape.IsSelected) {
                        if (!isShift && !isCtrl) {
                            SetSelectAllShapes(false, LayerType.none);
                        }
                        SetSelect(shape, true, isShift, isCtrl);
                    }
                    else if (isShift || isCtrl) {
                        SetSelect(shape, false, isShift, isCtrl);
                    }
                    UpdateSelectionState();
                }

                e.Handled = true;

                canvasMng.PathToTopInGroup(shape.PathMain);
                canvasMng.PathToTopInGroup(shape.PathStartPoint);
                canvasMng.PathToTopInGroup(shape.PathEndPoint);
                canvasMng.PathToTopInGroup(shape.PathArcPoint);

                // isMoved stays false until the first MouseMove, which lets the button-up tell a
                // plain click from a drag. Capturing the mouse keeps moves and the release coming
                // to this path even when the pointer leaves it.
                isMoved = false;
                isDrag = true;
                dragOffset = e.GetPosition(element);
                element.CaptureMouse();
                BeginPathsDrag(shape, path, connectShape, connectStatus);
                e.Handled = true;

            } catch (System.Exception) {
                // On failure the drag is abandoned and capture released, so later moves are not
                // handled as a drag.
                isDrag = false;
                element.ReleaseMouseCapture();
                Console.WriteLine("err path_MouseLeftSingleClick");
            }
        }

        /// <summary>
        /// Switches the joint between two connected shapes between CP_SP and CP_P. Only a press on
        /// a connected end handle qualifies, and only when the joint's current type, read from the
        /// previous shape's end point, is the opposite of the target; otherwise nothing changes.
        /// Both points of the joint get the new type and have their extended numbers zeroed.
        /// </summary>
        private void changePointType(Path path) {
            JgShape prevShape = null;
            JgShape nextShape = null;
            string newType = null;
            JgShape shape = GetJgShapeFromPath(path);
            int index = 0;
            if (shape == null) { return; }

            EditStatus status = shape.GetEditStatusByPath(path);
            if (status == EditStatus.move1 && shape.IsConnectStartSide) {
                prevShape = GetPrevNextJgShape(shape, false, ref index);
                nextShape = shape;
                // From here on, the code uses index as prevShape's list position and index + 1 as
                // nextShape's, in both branches.
                index--;
            }
            else if (status == EditStatus.move2 && shape.IsConnectEndSide) {
                prevShape = shape;
                nextShape = GetPrevNextJgShape(shape, true, ref index);
            }
            if (prevShape == null || nextShape == null) { return; }

            if (AppSettings.ActiveEditMode == EditMode.changeToPassingPoint && identifyPointBaseType(prevShape.Pt2, TypeNo.CP_SP)) {
                newType = "CP_P";
            }
            else if (AppSettings.ActiveEditMode == EditMode.changeToStopPoint && identifyPointBaseType(prevShape.Pt2, TypeNo.CP_P)) {
                newType = "CP_SP";
            }
            if (newType == null) { return; }

            try {
                undoMng.BeginOperationRecord();

                MoveOperation moveOp = undoMng.GetUndoOperation(OperationType.move) as MoveOperation;
                if (moveOp != null) {
                    moveOp.SetOperationData(true, index, prevShape, true, true, false, this);
                    moveOp.SetOperationData(true, index + 1, nextShape, true, true, false, this);
                }

                SetExtendInfoForModify(prevShape.Pt2, newType, prevShape.ShapeType, true);
                resetExtendInfoForChangePointType(prevShape.Pt2);
                SetExtendInfoForModify(nextShape.Pt1, newType, prevShape.ShapeType, true);
                resetExtendInfoForChangePointType(nextShape.Pt1);
                UpdateTooltipsPair(prevShape, nextShape);
                prevShape.IsEndEdited = true;
                nextShape.IsStartEdited = true;

                if (moveOp != null) {
                    moveOp.SetOperationData(false, index, prevShape, true, false, false, this);
                    moveOp.SetOperationData(false, index + 1, nextShape, true, false, false, this);
                }
                undoMng.PushUndoOperation();

                UpdateOnePath(prevShape);
                UpdateOnePath(nextShape);

                MismatchOperation mismatchOp = undoMng.GetUndoOperation(OperationType.mismatch) as MismatchOperation;
                if (mismatchOp != null) {
                    mismatchOp.SetOperationData(this.isMisMatchWithCPoints, true);
                    this.isMisMatchWithCPoints = true;
                    undoMng.PushUndoOperation();
                }
                isEditedProj = true;

            } catch (System.Exception ex) {
                Console.WriteLine("err changePointType");
                throw ex;

            } finally {
                undoMng.EndOperationRecord();
            }
        }

        /// <summary>
        /// True when the low byte of TypeNo equals type, so higher bits are ignored: for a type
        /// value of 3, a TypeNo of 0x0103 matches. A point without Extend never matches.
        /// </summary>
        private bool identifyPointBaseType(JgPoint pt, TypeNo type) {
            if (pt.Extend == null) { return false; }
            return (pt.Extend.TypeNo & 0xFF) == (int)type;
        }

        /// <summary>
        /// Zeroes twelve numbering fields kept in Extend, so a point whose type changed carries
        /// none of the numbers set under its old type. Extend is read without a check, so the point
        /// must have one.
        /// </summary>
        public void resetExtendInfoForChangePointType(JgPoint pt) {
            pt.Extend.CondNo = 0;
            pt.Extend.BeforeJobNo = 0;
            pt.Extend.MoveJobNo = 0;
            pt.Extend.JobNo = 0;
            pt.Extend.CPJobNo = 0;
            pt.Extend.PTPNo = 0;
            pt.Extend.CPNo = 0;
            pt.Extend.TolNo = 0;
            pt.Extend.PalNo = 0;
            pt.Extend.WorkNo = 0;
            pt.Extend.ExeNo = 0;
            pt.Extend.TagCode = 0;
        }

        /// <summary>
        /// Runs after the single-click handling of the same double click, and only in edit mode. A
        /// selected shape has its path selected through SetSelectPath, which replaces the selection
        /// unless Shift or Ctrl is held; an unselected one is passed with false. The drag then
        /// starts without a joint partner.
        /// </summary>
        private void path_MouseLeftDoubleClick(object sender, MouseButtonEventArgs e) {
            UIElement element = sender as UIElement;
            Path path = element as Path;
            try {
                if (AppSettings.ActiveEditMode != EditMode.edit) { return; }

                JgShape shape = GetJgShapeFromPath(path);
                if (shape == null) { return; }

                bool isShift = false;
                bool isCtrl = false;
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) {
                    isShift = true;
                }
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) {
                    isCtrl = true;
                }

                if (shape.IsSelected) {
                    if (!isShift && !isCtrl) {
                        SetSelectAllShapes(false, LayerType.none);
                    }
                    SetSelectPath(shape, true, isShift, isCtrl);
                }
                else {
                    SetSelectPath(shape, false, isShift, isCtrl);
                }
                UpdateSelectionState();

                // Calling MouseLeavePath and then MouseEnterPath reapplies the hover for this path
                // after the selection changed.
                shape.MouseLeavePath();
                shape.MouseEnterPath(path);
                e.Handled = true;

                isMoved = false;
                isDrag = true;
                dragOffset = e.GetPosition(element);
                element.CaptureMouse();
                BeginPathsDrag(shape, path, null, EditStatus.yet);
                e.Handled = true;

            } catch (System.Exception) {
                isDrag = false;
                element.ReleaseMouseCapture();
                Console.WriteLine("err path_MouseLeftDoubleClick");
            }
        }

        /// <summary>
        /// Ends a drag begun by a press; a release without a drag is ignored. A moved drag sets the
        /// move preview's z-index back to 0 and calls EndPathsDrag(true); a press without movement
        /// calls EndPathsDrag(false).
        /// </summary>
        private void path_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if (AppSettings.IsPointChanging) { return; }
            if (!isDrag) { return; }

            UIElement element = sender as UIElement;
            try {
                // isDrag is cleared before ReleaseMouseCapture because the release raises
                // LostMouseCapture, whose handler would otherwise end the drag a second time as
                // not moved.
                isDrag = false;
                element.ReleaseMouseCapture();

                if (isMoved) {
                    MainWindow mainWnd = Application.Current.MainWindow as MainWindow;
                    mainWnd.SetZIndex_ImageMove(0);
                    EndPathsDrag(true);
                }
                else {
                    EndPathsDrag(false);
                }
                isMoved = false;

                // In tool-offset mode the offset is settled after the drag. A shape that is not a
                // tool offset stops here. When ToolOffsetJudgeWarning reports a warning, a No
                // answer calls ToolOffsetCancel rather than ToolOffsetFix.
                if (AppSettings.ActiveEditMode == EditMode.tooloffset) {
                    JgShape shape = GetJgShapeFromPath(element as Path);
                    if (!shape.IsToolOffset) { return; }

                    if (ToolOffsetJudgeWarning(shape)) {
                        string caption = Properties.Resources.GeneralTitle;
                        string strMessage = Properties.Resources.WarnToolOffset;
                        if (MessageBox.Show(strMessage, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No) {
                            ToolOffsetCancel();
                            return;
                        }
                    }
                    ToolOffsetFix(shape);
                }
            } catch (System.Exception) {
                isDrag = false;
                element.ReleaseMouseCapture();
                Console.WriteLine("err path_MouseLeftButtonUp");
            }
        }

        /// <summary>
        /// Runs only while a drag is active. Outside tool-offset mode the first move sets the move
        /// preview's z-index to 1, and every move passes the pointer position relative to the
        /// pressed path.
        /// </summary>
        private void path_MouseMove(object sender, MouseEventArgs e) {
            if (AppSettings.IsPointChanging) { return; }
            if (!isDrag) { return; }

            UIElement element = sender as UIElement;
            try {
                if (AppSettings.ActiveEditMode == EditMode.tooloffset) {
                    JgShape shape = GetJgShapeFromPath(element as Path);
                    ToolOffsetDrag(shape, e.GetPosition(element));
                }
                else {
                    if (!isMoved) {
                        MainWindow mainWnd = Application.Current.MainWindow as MainWindow;
                        mainWnd.SetZIndex_ImageMove(1);
                    }
                    isMoved = true;
                    Point pos = e.GetPosition(element);
                    MovePathsDrag(pos);
                }
            } catch (System.Exception) {
                isDrag = false;
                element.ReleaseMouseCapture();
                Console.WriteLine("err path_MouseMove");
            }
        }

        /// <summary>
        /// Ends a drag whose capture was taken away without a button-up, always as not moved, even
        /// if the pointer had moved. When the button-up released capture itself, isDrag is already
        /// false and nothing happens.
        /// </summary>
        private void path_LostMouseCapture(object sender, MouseEventArgs e) {
            if (AppSettings.IsPointChanging) { return; }

            UIElement element = sender as UIElement;
            try {
                if (!isDrag) { return; }

                isDrag = false;
                element.ReleaseMouseCapture();
                // Puts the move preview back below the paths, as the button-up does.
                (Application.Current.MainWindow as MainWindow).SetZIndex_ImageMove(0);
                EndPathsDrag(false);
            } catch (System.Exception) {
                isDrag = false;
                element.ReleaseMouseCapture();
                Console.WriteLine("err path_LostMouseCapture");
            }
        }

        /// <summary>
        /// Copy changes no shapes, so unlike Cut, Delete and Paste it neither redraws nor marks the
        /// project edited.
        /// </summary>
        private void menuItemCopy_Click(object sender, RoutedEventArgs e) {
            try {
                CopySelectShapes();
            } catch (System.Exception) {
                string caption = Properties.Resources.GeneralTitle;
                string strMessage = Properties.Resources.ErrorCopy;
                MessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void menuItemCut_Click(object sender, RoutedEventArgs e) {
            try {
                CutSelectShapes();
                // As the window's command does: redraw the cache and mark the project edited.
                UpdateRenderBitmapFromShapeMng();
                IsEditedProj = true;
            } catch (System.Exception) {
                string caption = Properties.Resources.GeneralTitle;
                string strMessage = Properties.Resources.ErrorCut;
                MessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void menuItemDelete_Click(object sender, RoutedEventArgs e) {
            try {
                DeleteSelectShapes();
                // As the window's command does: redraw the cache and mark the project edited.
                UpdateRenderBitmapFromShapeMng();
                IsEditedProj = true;
            } catch (System.Exception) {
                string caption = Properties.Resources.GeneralTitle;
                string strMessage = Properties.Resources.ErrorDelete;
                MessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void menuItemPaste_Click(object sender, RoutedEventArgs e) {
            try {
                PasteShapes();
                // As the window's command does: redraw the cache and mark the project edited.
                UpdateRenderBitmapFromShapeMng();
                IsEditedProj = true;
            } catch (System.Exception) {
                string caption = Properties.Resources.GeneralTitle;
                string strMessage = Properties.Resources.ErrorPaste;
                MessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Uses the shape remembered when the menu opened, which may be one of several selected
        /// shapes; nothing happens when none was remembered.
        /// </summary>
        private void menuItemProperty_Click(object sender, RoutedEventArgs e) {
            try {
                if (currrentShapeForContextMenu == null) { return; }
                ShowPropertyDlg(currrentShapeForContextMenu);
            } catch (System.Exception) {
                string caption = Properties.Resources.GeneralTitle;
                string strMessage = Properties.Resources.ErrorProperty;
                MessageBox.Show(strMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Starts from the first selected shape in list order, which must be a line or an arc.
        /// CheckEndSide walks to the end of its chain of end-connected shapes. From there
        /// AutoConnectFuncSub is called repeatedly until it returns null, with listConnected passed
        /// along. All its changes go into one undo record, and connection state and paths are
        /// refreshed afterwards.
        /// </summary>
        public void AutoConnectFunc() {
            JgShape baseShape = null;
            foreach (JgShape item in jgShapeList) {
                if (item.IsSelected) {
                    baseShape = item;
                    break;
                }
            }
            if (baseShape == null) { return; }
            if (baseShape.ShapeType != ShapeType.line && baseShape.ShapeType != ShapeType.arc) { return; }

            List<JgShape> listConnected = new List<JgShape>();
            JgShape shape = baseShape;
            listConnected.Add(shape);

            shape = CheckEndSide(shape, listConnected);
            // When the chain runs off the end of the list there is nothing to connect, and no undo
            // record is opened.
            if (shape == null) { return; }

            try {
                undoMng.BeginOperationRecord();

                do {
                    shape = AutoConnectFuncSub(shape, listConnected);
                } while (shape != null);

                ConfirmConnectState();
                UpdatePaths();

            } catch (System.Exception ex) {
                Console.WriteLine("err JgShapMng.AutoConnectFunc");
                throw ex;

            } finally {
                undoMng.EndOperationRecord();
            }
        }

        /// <summary>
        /// Follows IsConnectEndSide forward from the base, appending each shape to _listConnected,
        /// and returns the first shape in the chain that is not end-connected. Example: with A and
        /// B end-connected and C not, starting at A gives the list A, B, C and returns C. Returns
        /// null when an end-connected shape is the last in jgShapeList or is not in it.
        /// </summary>
        private JgShape CheckEndSide(JgShape _baseShape, List<JgShape> _listConnected) {
            JgShape shape = _baseShape;
            while (shape.IsConnectEndSide) {
                int index = jgShapeList.IndexOf(shape);
                if (index == -1 || index + 1 >= jgShapeList.Count) {
                    return null;
                }
                shape = jgShapeList[index + 1];
                _listConnected.Add(shape);
            }
            return shape;
        }
    }
}
