/*
 * Handles the main window's routed commands. Each command has an Executed handler that does the
 * work and a CanExecute handler that WPF queries to enable or disable it. Most Executed handlers
 * open a modal dialog owned by the main window, read its values, pass them to shapeMng and then
 * redraw with UpdateRenderBitmap, marking the project edited where shape data changed. The
 * point-change command works differently: it opens a modeless PointChangeDlg, sets
 * AppSettings.IsPointChanging so that most CanExecute handlers here disable their commands, and
 * applies the transformation only when the dialog closes. While that dialog is open, its
 * designate-point events drive the robot and edit-view guide lines, and
 * sendPointDataToTransformDlg forwards picked coordinates to it. Every Executed handler catches
 * all exceptions and shows a localized message box, so no exception reaches the command system.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
namespace fenvovo
{
    public partial class MainWindow
    {
        /// <summary>
        /// Opens the compiled help file from the executable's folder, choosing the Japanese or
        /// English file from the saved language setting.
        /// </summary>
        private void ExecutedHelp(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Assembly myAssembly = Assembly.GetEntryAssembly();
                // Location is the full path of the entry assembly; GetDirectoryName strips the
                // file name so the help file is looked up beside it.
                string path = myAssembly.Location;
                path = Path.GetDirectoryName(path);

                string strPath = "";
                // Only the Japanese culture string selects fenvovo.chm; any other stored language,
                // including an unset one, falls through to fenvovo_en.chm.
                if (Properties.Settings.Default.appLanguage == CultureString.JPNString)
                {
                    strPath = Path.Combine(path, "fenvovo.chm");
                }
                else
                {
                    strPath = Path.Combine(path, "fenvovo_en.chm");
                }

                // With UseShellExecute the shell opens the .chm with the program registered for
                // that file type, instead of treating the file as an executable.
                Process p = Process.Start(new ProcessStartInfo(strPath) { UseShellExecute = true });
                IntPtr topWindow = new IntPtr(-2);
                // The window call is made only while the started process is still running; its
                // main window handle, the fixed handle value and the flags are passed to
                // SetWindowPos with zero position and size.
                if (false == p.HasExited)
                {
                    SetWindowPos(p.MainWindowHandle, topWindow, 0, 0, 0, 0, 0x0001 | 0x0002 | 0x0010 | 0x0040);
                }
            }
            catch (Exception )
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                // Any failure above, such as a missing help file, ends here with the general error
                // text rather than the exception propagating.
                string errorGeneralStr = Properties.Resources.ErrorGeneral;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Help depends on no project state, so it stays enabled even while a point change is in
        /// progress.
        /// </summary>
        private void CanExecuteHelp(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Shows the version dialog modally, centered over the main window; the result is discarded
        /// because the dialog only displays information.
        /// </summary>
        private void ExecutedAppInfo(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                VersionDlg dlg = new VersionDlg()
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                _ = dlg.ShowDialog();
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorGeneral;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        private void CanExecuteAppInfo(object sender, CanExecuteRoutedEventArgs e)
        {
            // Like help, always enabled regardless of layer or point-change state.
            e.CanExecute = true;
        }

        /// <summary>
        /// Creates one shape from coordinates typed into ShapeCreateDlg. The dialog receives the
        /// axis orientation and whether the r axis is enabled, where any nonzero EnableRAxis counts
        /// as enabled, and IsModeCreate true puts it in creation mode.
        /// </summary>
        private void ExecutedShapeCreate(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ShapeCreateDlg dlg = new ShapeCreateDlg(ProjectMng.IsAxisHorizontalX, (ProjectMng.EnableRAxis != 0))
                {
                    IsModeCreate = true,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                // ShowDialog returns a nullable bool; only an explicit true proceeds, so
                // cancelling or closing the window creates nothing.
                if (true == dlg.ShowDialog())
                {
                    ShapeType shapeType = ShapeType.unknown;
                    // All nine values start at zero and are filled through ref by GetPoints; which
                    // of them a given shape type uses is left to the dialog and
                    // CreateShapeByDialog.
                    double pt1x = 0, pt1y = 0, pt1r = 0, pt2x = 0, pt2y = 0, pt2r = 0, pt3x = 0, pt3y = 0, pt3r = 0;

                    dlg.GetPoints(ref shapeType, ref pt1x, ref pt1y, ref pt1r, ref pt2x, ref pt2y, ref pt2r, ref pt3x, ref pt3y, ref pt3r);

                    shapeMng.CreateShapeByDialog(shapeType, pt1x, pt1y, pt1r, pt2x, pt2y, pt2r, pt3x, pt3y, pt3r);

                    UpdateRenderBitmap();
                }
            }
            catch (Exception)
            {
                // other errors
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorShapeCreate;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Enabled only when no point change is running and some layer is active. While shapeMng is
        /// still null nothing is assigned, so e.CanExecute keeps its default of false.
        /// </summary>
        private void CanExecuteShapeCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (AppSettings.ActiveLayer != LayerType.none)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Edits the coordinates of the single selected shape on the active layer: its values are
        /// loaded into ShapeCreateDlg in modify mode, and what the user confirms is written back.
        /// </summary>
        private void ExecutedShapeModify(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Get Shape
                JgShape targetShape;
                // When GetSelectOneItem yields null, the command ends silently without showing a
                // dialog.
                targetShape = shapeMng.GetSelectOneItem(AppSettings.ActiveLayer);
                if (targetShape == null)
                    return;

                // Set Shape Coordinate
                ShapeCreateDlg dlg = new ShapeCreateDlg(ProjectMng.IsAxisHorizontalX, (ProjectMng.EnableRAxis != 0))
                {
                    IsModeCreate = false
                };
                // Set shape data to dlg
                dlg.SetPoints(
                    targetShape.ShapeType,
                    targetShape.Pt1.X, targetShape.Pt1.Y, targetShape.Pt1.R,
                    targetShape.Pt2.X, targetShape.Pt2.Y, targetShape.Pt2.R,
                    targetShape.Pt3.X, targetShape.Pt3.Y, targetShape.Pt3.R);

                // By this point the dialog has been prefilled with the shape's type and all three
                // points, each with X, Y and R.
                dlg.Owner = Application.Current.MainWindow;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (true == dlg.ShowDialog())
                {
                    // Get points and shape type from Dialog
                    ShapeType shapeType = ShapeType.unknown;
                    double pt1x = 0, pt1y = 0, pt1r = 0, pt2x = 0, pt2y = 0, pt2r = 0, pt3x = 0, pt3y = 0, pt3r = 0;
                    // The shape type read back here is not passed on, because
                    // ModifyShapeCoordinate receives only the nine coordinates, so the target
                    // keeps its type.
                    dlg.GetPoints(ref shapeType, ref pt1x, ref pt1y, ref pt1r, ref pt2x, ref pt2y, ref pt2r, ref pt3x, ref pt3y, ref pt3r);
                    shapeMng.ModifyShapeCoordinate(targetShape, pt1x, pt1y, pt1r, pt2x, pt2y, pt2r, pt3x, pt3y, pt3r, true);

                    UpdateRenderBitmap();

                    // Only a confirmed modify marks the project edited; a cancelled dialog leaves
                    // the flag untouched.
                    shapeMng.IsEditedProj = true;
                }
            }
            catch (Exception)
            {
                // other errors
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorShapeModify;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Requires a selected item on the active layer and no point change in progress.
        /// </summary>
        private void CanExecuteShapeModify(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Moves the selected shapes by a relative offset typed into ShapeMoveDlg.
        /// </summary>
        private void ExecutedShapeMove(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ShapeMoveDlg dlg = new ShapeMoveDlg
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                if (true == dlg.ShowDialog())
                {
                    // Get x and y value
                    double x = JgUtility.ParseStrToDouble(dlg.tbMoveX.Text);
                    double y = JgUtility.ParseStrToDouble(dlg.tbMoveY.Text);
                    // invert coordinate
                    if (!ProjectMng.IsAxisHorizontalX)
                    {
                        // When the horizontal axis is not X, the two text boxes are swapped. For
                        // example, tbMoveX "10" and tbMoveY "5" give x 5 and y 10.
                        x = JgUtility.ParseStrToDouble(dlg.tbMoveY.Text);
                        y = JgUtility.ParseStrToDouble(dlg.tbMoveX.Text);
                    }

                    // MoveShapesRelative reports whether anything moved. The view is redrawn
                    // either way, but the project is marked edited only when something moved.
                    bool isMoved = shapeMng.MoveShapesRelative(x, y);

                    UpdateRenderBitmap();

                    if (isMoved)
                        shapeMng.IsEditedProj = true;
                }
            }
            catch (Exception)
            {
                // other errors
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorShapeMove;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Same rule as modify: a selected item on the active layer and no point change running.
        /// </summary>
        private void CanExecuteShapeMove(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Sets the r-axis value of the selected shapes. FixedSettingRAxis applies one fixed value;
        /// DirectionSettingRAxis also takes the cut-passing-point option from the dialog.
        /// </summary>
        private void ExecutedBulkSettingRAxis(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BulkSettingRAxisDlg dlg = new BulkSettingRAxisDlg
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                if (true == dlg.ShowDialog())
                {
                    var settings = dlg.Settings;
                    bool isCutPassingPoint = dlg.IsCutPassingPoint;
                    // Get r-axis value
                    double rValue = dlg.RAxis_value;

                    // Change rAxis for selected lines
                    switch (settings)
                    {
                        case BulkSettingRAxisDlg.SettingsType.Fixed:
                            shapeMng.FixedSettingRAxis(rValue);
                            break;
                        case BulkSettingRAxisDlg.SettingsType.Direction:
                        // Any settings value other than Fixed is handled as Direction.
                        default:
                            shapeMng.DirectionSettingRAxis(rValue, isCutPassingPoint);
                            break;
                    }
                    // Refreshes the edit-layer control and all canvases instead of calling
                    // UpdateRenderBitmap; this handler does not set IsEditedProj.
                    UpdateEditLayerControl();
                    UpdateViewAllCanvas();
                }
            }
            catch (Exception)
            {
                // other errors
                string msgTitle = Properties.Resources.GeneralTitle;
                // Failures report the shape-modify error text, the same message
                // ExecutedShapeModify uses.
                string errorGeneralStr = Properties.Resources.ErrorShapeModify;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        private void CanExecuteBulkSettingRAxis(object sender, CanExecuteRoutedEventArgs e)
        {
            // All five conditions must hold: r axis enabled, no point change running, the main
            // layer active, shapeMng created and an item selected on it. Because &&
            // short-circuits, the selection query is never made when shapeMng is null.
            e.CanExecute = (ProjectMng.EnableRAxis != 0 &&
                !AppSettings.IsPointChanging &&
                AppSettings.ActiveLayer == LayerType.main &&
                shapeMng != null &&
                shapeMng.IsExistsSelectedItemOnActiveLayer());
        }

        // ==============================
        // ポイント変更

        private void ExecutedChangePoints(object sender, ExecutedRoutedEventArgs e)
        {
            // Starts a modeless point-change session. The dialog stays open while the user keeps
            // working in the main window, so its result is applied later in PointChangeDlg_Closed
            // rather than here.
            try
            {
                // 編集ビューを切り替えておく
                UpdateEditShapeControl(EditMode.edit);

                // The dialog receives the axis orientation and whether a home point exists. The
                // instance is kept in m_pointChangeDlg so sendPointDataToTransformDlg can reach it
                // while it is open.
                m_pointChangeDlg = new PointChangeDlg(ProjectMng.IsAxisHorizontalX, ProjectMng.IsHomePointExist);

                // Disable except for current layer
                if (shapeMng.JgShapeList.Count == 0)
                {
                    // A layer's checkbox is disabled when that layer has no shapes; when all three
                    // lists are empty, CanExecuteChangePoints keeps this command disabled in the
                    // first place.
                    m_pointChangeDlg.cb_MainLayer.IsEnabled = false;
                }
                if (shapeMng.JgSupportShapeList.Count == 0)
                {
                    m_pointChangeDlg.cb_SupportLayer.IsEnabled = false;
                }
                if (shapeMng.JgImportShapeList.Count == 0)
                {
                    m_pointChangeDlg.cb_ImportLayer.IsEnabled = false;
                }

                // Select to active layer
                if (AppSettings.ActiveLayer == LayerType.main &&
                    m_pointChangeDlg.cb_MainLayer.IsEnabled)
                {
                    // The active layer is preselected only if its checkbox stayed enabled. An
                    // active import layer is never preselected here, and neither is an empty
                    // layer.
                    m_pointChangeDlg.IsMainChange = true;
                }
                else if (AppSettings.ActiveLayer == LayerType.support &&
                    m_pointChangeDlg.cb_SupportLayer.IsEnabled)
                {
                    m_pointChangeDlg.IsSupportChange = true;
                }

                // Off default
                m_pointChangeDlg.IsConvMainFirstPoint = false;

                // Register event
                m_pointChangeDlg.OpenDesignatePointEventHandler = new OpenDesignatePointEventHandler(openDesignatePoints);
                // These handlers let the dialog start, end and update designate-point editing on
                // the robot and edit-view lines.
                m_pointChangeDlg.CloseDesignatePointEventHandler = new CloseDesignatePointEventHandler(closeDesignatePoints);
                m_pointChangeDlg.ChangeDesignatePointEventHandler = new ChangeDesignatePointEventHandler(changeDesignatePoints);

                // Dialogが閉じられた時Dialog本体のOKボタンが押されていれば変更したポイントデータを取得し適用する
                m_pointChangeDlg.Closed += new EventHandler(PointChangeDlg_Closed);

                // Owner is this window itself, and Show, unlike ShowDialog, returns at once.
                m_pointChangeDlg.Owner = this;
                m_pointChangeDlg.Show();

                // Set only after the dialog is shown. From here until PointChangeDlg_Closed resets
                // it, the CanExecute handlers that check it disable their commands, which also
                // blocks a second session.
                AppSettings.IsPointChanging = true;
            }
            catch (Exception)
            {
                // other errors
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorChangePoints;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }
        // Start
        private void openDesignatePoints(object sender, EventArgs e)
        {
            // The flag tells PointChangeDlg_Closed to restore edit mode if the dialog closes while
            // designate-point editing is still on.
            AppSettings.IsDesignatePointSetting = true;

            // Robot
            shapeMng.JgRobotLine.ResetShape(0, 0, true);
            // Both guide lines are reset to the origin with ResetShape(0, 0, true), made visible
            // and rebuilt with UpdateOnePath, so they draw from fresh coordinates.
            shapeMng.JgRobotLine.SetShowState(true);
            shapeMng.UpdateOnePath(shapeMng.JgRobotLine);

            // Editview
            shapeMng.JgEditViewLine.ResetShape(0, 0, true);
            shapeMng.JgEditViewLine.SetShowState(true);
            shapeMng.UpdateOnePath(shapeMng.JgEditViewLine);

            // Change editview to designate point setting
            UpdateEditShapeControl(EditMode.changePoints);
        }
        // End
        private void closeDesignatePoints(object sender, EventArgs e)
        {
            // Hides both guide lines without resetting their coordinates and returns the edit view
            // to normal edit mode.
            AppSettings.IsDesignatePointSetting = false;
            shapeMng.JgRobotLine.SetShowState(false);
            shapeMng.JgEditViewLine.SetShowState(false);
            UpdateEditShapeControl(EditMode.edit);
        }
        /// <summary>
        /// Copies one coordinate typed in the dialog into the start or end point of the robot or
        /// edit-view line, then rebuilds that line's path.
        /// </summary>
        private void changeDesignatePoints(object sender, DesignatePointEventArgs e)
        {
            JgShape shape = null;
            bool isX = e.IsX;
            // Invert base point without x-axis horizontal data state.
            if (!ProjectMng.IsAxisHorizontalX)
            {
                // When the horizontal axis is not X the flag is inverted, so a value the dialog
                // labels X is written to Y and vice versa, matching the swap in ExecutedShapeMove.
                isX = !isX;
            }
            // Pt1 holds the start and Pt2 the end of either line. Any target not listed, such as
            // Unknown, leaves shape null, so nothing is updated.
            switch (e.Target)
            {
                case TargetPoints.RobotStart:
                    shape = shapeMng.JgRobotLine;
                    if (isX)
                    {
                        shape.Pt1.X = e.NewValue;
                    }
                    else
                    {
                        shape.Pt1.Y = e.NewValue;
                    }
                    break;
                case TargetPoints.RobotEnd:
                    shape = shapeMng.JgRobotLine;
                    if (isX)
                    {
                        shape.Pt2.X = e.NewValue;
                    }
                    else
                    {
                        shape.Pt2.Y = e.NewValue;
                    }
                    break;
                case TargetPoints.EditViewStart:
                    shape = shapeMng.JgEditViewLine;
                    if (isX)
                    {
                        shape.Pt1.X = e.NewValue;
                    }
                    else
                    {
                        shape.Pt1.Y = e.NewValue;
                    }
                    break;
                case TargetPoints.EditViewEnd:
                    shape = shapeMng.JgEditViewLine;
                    if (isX)
                    {
                        shape.Pt2.X = e.NewValue;
                    }
                    else
                    {
                        shape.Pt2.Y = e.NewValue;
                    }
                    break;
            }
            if (shape != null)
            {
                // Only the changed line's path is rebuilt; no full bitmap re-render happens here.
                shapeMng.UpdateOnePath(shape);
            }
        }

        /// <summary>
        /// 変形ダイアログClosed時のイベントハンドラ
        /// </summary>
        private void PointChangeDlg_Closed(object sender, EventArgs e)
        {
            // Cleared first, outside the try, so the commands gated on it become available again
            // even if applying the result fails.
            AppSettings.IsPointChanging = false;

            try
            {
                // sender is the dialog that raised Closed.
                PointChangeDlg dlg = sender as PointChangeDlg;

                double x = 0;
                double y = 0;
                double cx = 0;
                double cy = 0;
                // With Result false none of the transformation below runs; only the cleanup after
                // the try does.
                if (dlg.Result)
                {
                    // Set x and y with x coord and y coord
                    if (ProjectMng.IsAxisHorizontalX)
                    {
                        x = dlg.OffsetX;
                        y = dlg.OffsetY;
                        cx = dlg.CenterX;
                        cy = dlg.CenterY;
                    }
                    // Set x and y with y coord and x coord
                    else
                    {
                        // When the horizontal axis is not X, both the offset and the center are
                        // swapped. For example, OffsetX 3 and OffsetY 7 give x 7 and y 3; the
                        // angle and scale pass through unchanged.
                        x = dlg.OffsetY;
                        y = dlg.OffsetX;
                        cx = dlg.CenterY;
                        cy = dlg.CenterX;
                    }

                    // Changing points to apply dialog value
                    if (dlg.IsMainChange)
                    {
                        // Each checked layer is transformed with the same offset, center, angle
                        // and scale. The main layer passes IsConvMainFirstPoint, which
                        // ExecutedChangePoints switched off by default, while the support and
                        // import layers always pass true.
                        shapeMng.ChangePoints(LayerType.main, x, y, cx, cy, dlg.RotateAngle, dlg.Scale,
                            ProjectMng.IsAxisHorizontalX, dlg.IsConvMainFirstPoint);
                    }
                    if (dlg.IsSupportChange)
                    {
                        shapeMng.ChangePoints(LayerType.support, x, y, cx, cy, dlg.RotateAngle, dlg.Scale,
                            ProjectMng.IsAxisHorizontalX, true);
                    }
                    if (dlg.IsImportChange)
                    {
                        shapeMng.ChangePoints(LayerType.import, x, y, cx, cy, dlg.RotateAngle, dlg.Scale, ProjectMng.IsAxisHorizontalX, true);
                    }

                    // Update render bitmap
                    shapeMng.IsEditedProj = true;

                    // The undo list is cleared after the transformation, so undo cannot step back
                    // into coordinates from before it.
                    shapeMng.ClearUndoList();

                    UpdateRenderBitmap();
                }
            }
            catch (Exception)
            {
                // other errors
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorChangePoints;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                // Returning from the catch skips the lines below, so after a failure
                // m_pointChangeDlg still refers to the closed dialog and the designate-point state
                // is left as it was.
                return;
            }

            // Cleared so sendPointDataToTransformDlg stops forwarding coordinates to a dialog that
            // has closed.
            m_pointChangeDlg = null;

            // If the flag is still set, the session ends here: the flag is cleared and the edit
            // view returns to edit mode, while the guide lines' show state is not changed.
            if (AppSettings.IsDesignatePointSetting)
            {
                // Back to edit mode
                // End desinatePoint
                AppSettings.IsDesignatePointSetting = false;

                // Change editview to designate point setting
                UpdateEditShapeControl(EditMode.edit);
            }
        }

        /// <summary>
        /// Forwards a picked x and y to whichever coordinate dialog is open and returns which point
        /// it filled, or TargetPoints.Unknown when neither dialog is open.
        /// </summary>
        TargetPoints sendPointDataToTransformDlg(double x, double y)
        {
            TargetPoints rt = TargetPoints.Unknown;
            if (m_pointChangeDlg != null)
            {
                rt = m_pointChangeDlg.SetXYData(x, y);
            }
            // Same logic, but name is different to image
            if (m_imageSettingsDlg != null)
            {
                // The image settings dialog is checked second, so if both dialogs are open, its
                // return value replaces the point-change dialog's.
                rt = m_imageSettingsDlg.SetXYData(x, y);
            }

            return rt;
        }

        /// <summary>
        /// Enabled while any of the three layers holds at least one shape and no session is
        /// running; the active layer does not matter.
        /// </summary>
        private void CanExecuteChangePoints(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (shapeMng.JgShapeList.Count != 0 ||
                    shapeMng.JgSupportShapeList.Count != 0 ||
                    shapeMng.JgImportShapeList.Count != 0)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Runs auto-connect through shapeMng and redraws; this handler does not set IsEditedProj.
        /// </summary>
        private void ExecutedAutoConnect(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Convert from EditViewLine to main shape
                shapeMng.AutoConnectFunc();
                UpdateRenderBitmap();
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorAutoConnect;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Only on the main layer, with a selected item there and no point change running.
        /// </summary>
        private void CanExecuteAutoConnect(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (AppSettings.ActiveLayer == LayerType.main)
                {
                    if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                    {
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Auto-connects the single selected shape on the import layer, starting from the end the
        /// user chooses in ImportAutoConnectDlg.
        /// </summary>
        private void ExecutedImportAutoConnect(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ImportAutoConnectDlg dlg = new ImportAutoConnectDlg()
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                if (true == dlg.ShowDialog())
                {
                    // Get SelectOneItem from import layer
                    JgShape target = shapeMng.GetSelectOneItem(LayerType.import);

                    // IsChecked is a nullable bool, and only an explicit false gives false, so an
                    // indeterminate null state counts as the end side.
                    bool toTail = (false == dlg.rbFromEndSide.IsChecked) ? false : true;
                    shapeMng.AutoConnectFunc_Import(target, toTail);
                    
                    // reset color
                    shapeMng.UpdateSelectionState();
                    // UpdateSelectionState runs before the redraw so the rendered bitmap reflects
                    // the refreshed selection colors.
                    UpdateRenderBitmap();
                }
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorAutoConnect;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Also requires shapeMng.EnableImportAutoConnect. Besides answering the query, this
        /// handler restyles the toolbar button.
        /// </summary>
        private void CanExecuteImportAutoConnect(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null &&
                false == AppSettings.IsPointChanging &&
                AppSettings.ActiveLayer == LayerType.main &&
                shapeMng.EnableImportAutoConnect)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }

            // The button gets the shared effect while disabled and no effect while enabled, so its
            // look follows this result each time WPF requeries.
            btImportAutoConnect.Effect = e.CanExecute ? null : effect;
        }

        
        /// <summary>
        /// Reorders the selected shapes on the main layer by the direction picked in
        /// DirectionSortDlg.
        /// </summary>
        private void ExecutedSortByDirection(object sender, ExecutedRoutedEventArgs e)
        {
            // 選択済みの図形を順序を整列する機能
            try
            {
                DirectionSortDlg dlg = new DirectionSortDlg()
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                bool? ret = dlg.ShowDialog();
                // Cancel (false) and a dialog closed without a result (null) both end the command.
                if (false == ret || null == ret)
                {
                    return;
                }

                // Starts as up, so if no radio button is checked the sort still runs upward.
                SortDirection direction = SortDirection.up;
                if (true == dlg.rb_Up.IsChecked)
                {
                    direction = SortDirection.up;
                }
                else if (true == dlg.rb_Down.IsChecked)
                {
                    direction = SortDirection.down;
                }
                else if (true == dlg.rb_Left.IsChecked)
                {
                    direction = SortDirection.left;
                }
                else if (true == dlg.rb_Right.IsChecked)
                {
                    direction = SortDirection.right;
                }

                // SortByDirection reports whether anything was reordered. Only then is the project
                // marked edited, though the view is redrawn regardless.
                bool ret2 = shapeMng.SortByDirection(direction);
                if (ret2)
                {
                    shapeMng.IsEditedProj = true;
                }

                UpdateRenderBitmap();
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorSortByDirection;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        private void CanExecuteSortByDirection(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (AppSettings.ActiveLayer == LayerType.main)
                {
                    if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                    {
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Creates an ellipse using the radius typed into EllipseCreateDlg.
        /// </summary>
        private void ExecutedEllipseCreateByRadius(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EllipseCreateDlg dlg = new EllipseCreateDlg
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                if (true == dlg.ShowDialog())
                {
                    string msgTitle = Properties.Resources.GeneralTitle;
                    // IsEnableCreate starts false and is set by CreateEllipseByRadius through ref.
                    // A false result shows a warning, not the error used for exceptions.
                    bool IsEnableCreate = false;
                    double radius = JgUtility.ParseStrToDouble(dlg.tbRadius.Text);
                    shapeMng.CreateEllipseByRadius(radius, ref IsEnableCreate);
                    if (IsEnableCreate)
                    {
                        UpdateRenderBitmap();
                    }
                    else
                    {
                        string errorMessage = Properties.Resources.MsgCreateObjectFailed;
                        MessageBox.Show(errorMessage, msgTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorEllipseCreateByRadius;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Needs some layer active and a selected item on any layer, checked with
        /// IsExistsSelectedItemOnAll rather than the active layer alone.
        /// </summary>
        private void CanExecuteEllipseCreateByRadius(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (AppSettings.ActiveLayer != LayerType.none)
                {
                    if (shapeMng.IsExistsSelectedItemOnAll())
                    {
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Creates the middle ellipse without a dialog; the same ref flag decides between redraw
        /// and the creation-failed warning.
        /// </summary>
        private void ExecutedEllipseCreateMiddle(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string msgTitle = Properties.Resources.GeneralTitle;
                bool IsEnableCreate = false;
                shapeMng.CreateEllipseMiddle(ref IsEnableCreate);
                if (IsEnableCreate)
                {
                    UpdateRenderBitmap();
                }
                else
                {
                    string errorMessage = Properties.Resources.MsgCreateObjectFailed;
                    MessageBox.Show(errorMessage, msgTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorEllipseCreateMiddle;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Same rule as the radius ellipse: an active layer and a selection on any layer.
        /// </summary>
        private void CanExecuteEllipseCreateMiddle(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (AppSettings.ActiveLayer != LayerType.none)
                {
                    if (shapeMng.IsExistsSelectedItemOnAll())
                    {
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Shows PointAtCenterCreateDlg with the distance check box pre-ticked, then creates a
        /// point at the center.
        /// </summary>
        private void ExecutedPointCreateCenter(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                PointAtCenterCreateDlg dlg = new PointAtCenterCreateDlg
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                dlg.cb_CheckDist.IsChecked = true;
                // Only an explicit false cancels; a null result continues as if OK had been
                // pressed.
                if (dlg.ShowDialog() == false)
                {
                    return;
                }

                string msgTitle = Properties.Resources.GeneralTitle;
                bool IsEnableCreate = false;

                // The check box state after the dialog closes is passed as the second argument to
                // CreatePointAtCenter.
                shapeMng.CreatePointAtCenter(ref IsEnableCreate, (bool)dlg.cb_CheckDist.IsChecked);
                if (IsEnableCreate)
                {
                    UpdateRenderBitmap();
                }
                else
                {
                    string errorMessage = Properties.Resources.MsgCreateObjectFailed;
                    MessageBox.Show(errorMessage, msgTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorPointCreateCenter;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Same enabling rule as the ellipse commands.
        /// </summary>
        private void CanExecutePointCreateCenter(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (AppSettings.ActiveLayer != LayerType.none)
                {
                    if (shapeMng.IsExistsSelectedItemOnAll())
                    {
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Same pattern as the middle ellipse: no dialog, and the ref flag picks redraw or warning.
        /// </summary>
        private void ExecutedLineCreateCenter(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string msgTitle = Properties.Resources.GeneralTitle;
                bool IsEnableCreate = false;
                shapeMng.CreateLineAtCenter(ref IsEnableCreate);

                if (IsEnableCreate)
                {
                    UpdateRenderBitmap();
                }
                else
                {
                    string errorMessage = Properties.Resources.MsgCreateObjectFailed;
                    MessageBox.Show(errorMessage, msgTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorLineCreateCenter;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Same enabling rule as the other center and ellipse commands.
        /// </summary>
        private void CanExecuteLineCreateCenter(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                }
                else if (AppSettings.ActiveLayer != LayerType.none)
                {
                    if (shapeMng.IsExistsSelectedItemOnAll())
                    {
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Cuts the selection on the active layer, redraws and always marks the project edited.
        /// </summary>
        private void ExecutedCut(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Cut selected shapes on active layer
                shapeMng.CutSelectShapes();

                UpdateRenderBitmap();

                shapeMng.IsEditedProj = true;
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorCut;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Besides answering the query, dims btCut and mnuCut with the shared effect whenever the
        /// command is disabled. When shapeMng is null, neither the result nor the effects are
        /// touched.
        /// </summary>
        private void CanExecuteCut(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                    btCut.Effect = effect;
                    mnuCut.Effect = effect;
                }
                else if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                {
                    e.CanExecute = true;
                    btCut.Effect = null;
                    mnuCut.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    btCut.Effect = effect;
                    mnuCut.Effect = effect;
                }
            }
        }

        /// <summary>
        /// Copy only hands the selection to shapeMng, with no redraw and no edited flag.
        /// </summary>
        private void ExecutedCopy(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Copy selected shapes on active layer
                shapeMng.CopySelectShapes();
            }
            catch (Exception)
            {
                // other errors 
                string msgTitle = Properties.Resources.GeneralTitle;
                string errorGeneralStr = Properties.Resources.ErrorCopy;
                MessageBox.Show(errorGeneralStr, msgTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Unlike cut, copy is enabled for a selection on any layer, via IsExistsSelectedItemOnAll,
        /// and it dims btCopy and mnuCopy the same way.
        /// </summary>
        private void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                    btCopy.Effect = effect;
                    mnuCopy.Effect = effect;
                }
                else if (shapeMng.IsExistsSelectedItemOnAll())
                {
                    e.CanExecute = true;
                    btCopy.Effect = null;
                    mnuCopy.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    btCopy.Effect = effect;
                    mnuCopy.Effect = effect;
                }
            }
        }
    }
}
