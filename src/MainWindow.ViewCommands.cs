/*
 * Handles the main editing window's view commands and canvas mouse input: ending and drawing a
 * rubber-band selection, the coordinate readout, zoom, grid and snap toggles, layer visibility,
 * tool settings, language and main-layer activation, plus a sync request when the window closes or
 * the app is deactivated. MouseMove and MouseLeftButtonUp share isDrag, isMoved and dragOffset:
 * the move handler resizes rectSelect and marks the drag as moved, and the release handler then
 * selects by range or by a single hit. Most CanExecute handlers disable their command while
 * AppSettings.IsPointChanging is set and apply the shared effect to the matching toolbar button
 * and menu item. Executed handlers change state through shapeMng, gridMng or ProjectMng, redraw
 * with UpdateRenderBitmap or UpdateViewAllCanvas, and report failures in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace fenvovo {
    public partial class MainWindow : Window {

        #region マウス操作

        /// <summary>
        /// Ends a left-button gesture on the edit area. If the pointer moved while dragging, shapes
        /// inside the band are selected by the release point. Otherwise it is a click: the
        /// selection is cleared and, in edit mode only, the shape hit on the import layer is
        /// selected. Both paths refresh selection state and the bitmap.
        /// </summary>
        private void editScrollViewer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {

            // The `as` cast gives null for a sender that is not a UIElement; the reference is used
            // only to release mouse capture.
            UIElement scrollViewerSender = sender as UIElement;
            try {
                // In point-change mode a release is ignored and e.Handled stays false, so the
                // event keeps routing.
                if (AppSettings.IsPointChanging) {
                    return;
                }
                // Releases with no active drag are also left unhandled.
                if (isDrag == false) {
                    return;
                }

                // isDrag is cleared before anything else, so MouseMove stops resizing the band
                // from here on.
                isDrag = false;
                scrollViewerSender.ReleaseMouseCapture();

                // The band's last size and margin are left in place; the next drag's MouseMove
                // overwrites them.
                rectSelect.Visibility = System.Windows.Visibility.Hidden;

                // isMoved is set by any MouseMove that arrives during the drag, even one that ends
                // at the start point, so a tiny jitter still counts as a range selection.
                if (isMoved) {
                    Point MouseUpPoint = e.GetPosition(edit_Canvas);
                    SelectRange(MouseUpPoint);
                } else {
                    // LayerType.none is passed for the layer, and SetSelect's three flags are
                    // given as true, false, false; hit testing is limited to LayerType.import.
                    shapeMng.SetSelectAllShapes(false, LayerType.none);
                    if (AppSettings.ActiveEditMode == EditMode.edit) {
                        Point pt0 = e.GetPosition(edit_Canvas);
                        JgShape newShape = shapeMng.GetShapeHitted(pt0, LayerType.import);
                        if (newShape != null) {
                            shapeMng.SetSelect(newShape, true, false, false);
                        }
                    }
                }

                // Reset so that the next press is treated as a click until the mouse moves.
                isMoved = false;
                shapeMng.UpdateSelectionState();
                UpdateRenderBitmap();
                e.Handled = true;
            }
            catch (Exception) {
                isDrag = false;
                scrollViewerSender.ReleaseMouseCapture();
                rectSelect.Visibility = System.Windows.Visibility.Hidden;
                Console.WriteLine("err editScrollViewer_MouseLeftButtonUp");
            }
        }

        /// <summary>
        /// Runs on every mouse move: it feeds the shape being built, the ruler cursor and the
        /// coordinate labels, and it resizes the rubber band only while a drag is active.
        /// </summary>
        private void editScrollViewer_MouseMove(object sender, MouseEventArgs e) {

            UIElement scrollViewerSender = sender as UIElement;
            try {
                // Shapes get positions relative to edit_Canvas, while the ruler gets positions
                // relative to editScrollViewer, so scrolling changes one and not the other.
                shapeMng.UpdateShapeForMake(e.GetPosition(edit_Canvas).X, e.GetPosition(edit_Canvas).Y);
                rulerMng.SetCursorPos(e.GetPosition(editScrollViewer).X, e.GetPosition(editScrollViewer).Y);
                Point MouseMovePoint = e.GetPosition(edit_Canvas);
                // PixelToMm is called with true for the X value and false for the Y value.
                double x = JgScale.PixelToMm(MouseMovePoint.X, true);
                double y = JgScale.PixelToMm(e.GetPosition(edit_Canvas).Y, false);
                double temp;
                // When the axis is not horizontal X, only the displayed values swap: a point at 10
                // mm across and 20 mm down reads "X:20.000" and "Y:10.000".
                if (!ProjectMng.IsAxisHorizontalX) {
                    temp = x;
                    x = y;
                    y = temp;
                }
                // Three decimals formatted with ParseInfo.Culture, so the decimal separator
                // follows that culture and not the system culture.
                tblkPointX.Text = string.Format(ParseInfo.Culture, "X:{0:F3}", x);
                tblkPointY.Text = string.Format(ParseInfo.Culture, "Y:{0:F3}", y);

                if (isDrag) {
                    isMoved = true;

                    Point p = e.GetPosition(edit_Canvas);

                    // Width and height are absolute distances from the drag origin, and the
                    // top-left corner takes the smaller coordinate on each axis. Example:
                    // dragOffset (100, 50) and pointer (40, 80) give width 60 and height 30; X
                    // stays 40 because 40 is not greater than 100, Y becomes 50, so the margin is
                    // (40, 50).
                    rectSelect.Width = Math.Abs(p.X - dragOffset.X);
                    rectSelect.Height = Math.Abs(p.Y - dragOffset.Y);

                    Point ptStart = p;
                    if (p.X > dragOffset.X) {
                        ptStart.X = dragOffset.X;
                    }
                    if (p.Y > dragOffset.Y) {
                        ptStart.Y = dragOffset.Y;
                    }

                    // The band is positioned through its left and top margin, not through Canvas
                    // attached properties.
                    rectSelect.Margin = new Thickness(ptStart.X, ptStart.Y, 0, 0);
                }
                // Set on every successful move, whether or not a drag is active.
                e.Handled = true;
            }
            catch (Exception) {
                // Same recovery as the release handler, without the console message.
                isDrag = false;
                scrollViewerSender.ReleaseMouseCapture();
                rectSelect.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        #endregion

        #region 一般コマンド
        /// <summary>
        /// When the project has edits, a read request is sent first. If it succeeds, the edit flag
        /// is cleared, isWindowClosing is set and this close is cancelled, which skips the settings
        /// save and the sync teardown below. If it fails, the close goes ahead without that
        /// request.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                if (shapeMng.IsEditedProj == true) {
                    bool blResult = syncMng.SendReadRequest();
                    if (blResult == true) {
                        shapeMng.IsEditedProj = false;
                        isWindowClosing = true;
                        e.Cancel = true;
                        return;
                    }
                    Console.WriteLine("Send Request Failed.");
                }

                // Window bounds are written to the user settings and Save persists every setting,
                // including the snap flag toggled below and the language.
                Properties.Settings.Default.windowTop = this.Top;
                Properties.Settings.Default.windowLeft = this.Left;
                Properties.Settings.Default.windowHeight = this.Height;
                Properties.Settings.Default.windowWidth = this.Width;
                Properties.Settings.Default.Save();
                // The point-change and image-settings dialogs are closed only in point-change
                // mode; each may be null.
                if (AppSettings.IsPointChanging) {
                    if (m_pointChangeDlg != null) {
                        m_pointChangeDlg.Close();
                    }
                    if (m_imageSettingsDlg != null) {
                        m_imageSettingsDlg.Close();
                    }
                }
                // Teardown runs in order: end request, mutex disposal, then window property
                // removal.
                syncMng.SyncEndRequest();
                syncMng.DisposeMutex();
                WindowInteropHelper helper = new WindowInteropHelper(this);
                syncMng.RemoveWindowProp();
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorExitApp;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Sends a read request when the app loses focus with unsaved edits. Nothing is sent once a
        /// close has been requested. The edit flag is cleared only after a successful send, so a
        /// failed request is tried again at the next deactivation or close.
        /// </summary>
        public void RequestSyncForAppDeactivated() {
            if (shapeMng.IsEditedProj == true && IsWindowClosing == false) {

                bool blResult = syncMng.SendReadRequest();
                if (blResult == false) {
                    Console.WriteLine("Read Request Failed.");
                    return;
                }

                shapeMng.IsEditedProj = false; // モーダレス時は必要！

            }
        }
        #endregion

        #region サイズ変更コマンド

        /// <summary>
        /// Each zoom handler reports any exception with the shared zoom error message. In/out pass
        /// a step of +1 or -1 to UpdateViewScaleZoom; the presets and the dialog pass an absolute
        /// factor to UpdateViewScaleNum.
        /// </summary>
        private void ExecutedZoomIn(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleZoom(1);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Zoom commands are always enabled, including in point-change mode.
        /// </summary>
        private void CanExecuteZoomIn(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void ExecutedZoomOut(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleZoom(-1);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoomOut(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Shows the current scale as a percentage and applies the entered value as a factor: a
        /// scale of 0.75 appears as "75", and an entered "150" becomes 1.5. The dialog is owned by
        /// the application's main window and centred on it.
        /// </summary>
        private void ExecutedZoomDlg(object sender, ExecutedRoutedEventArgs e) {
            try {
                ZoomSettingsDlg dlg = new ZoomSettingsDlg();
                double value = JgScale.GetSettingScale() * 100;
                dlg.tbScale.Text = value.ToString(ParseInfo.Culture);
                dlg.Owner = System.Windows.Application.Current.MainWindow;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                bool? ret = dlg.ShowDialog();
                if (ret == true && ret != null) {
                    // Text that ParseStrToDouble cannot handle ends in the catch below and the
                    // zoom error message.
                    value = JgUtility.ParseStrToDouble(dlg.tbScale.Text);
                    UpdateViewScaleNum(value / 100);
                }
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoomDlg(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        /// <summary>
        /// Preset factors map directly to percentages: 0.5 is 50 %, 4.0 is 400 %.
        /// </summary>
        private void ExecutedZoom50(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleNum(0.5);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoom50(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void ExecutedZoom75(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleNum(0.75);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoom75(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void ExecutedZoom100(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleNum(1.0);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoom100(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void ExecutedZoom150(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleNum(1.5);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoom150(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void ExecutedZoom200(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleNum(2.0);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoom200(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void ExecutedZoom400(object sender, ExecutedRoutedEventArgs e) {
            try {
                UpdateViewScaleNum(4.0);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoom400(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Fits the page plus 50 mm on each axis into the viewer, less 25 px, at unscaled pixel
        /// size. The smaller ratio wins so both axes fit, then it is floored to two decimals.
        /// Example: a viewer of 1025 × 625 px and a padded page of 2000 × 1000 px give 0.5 and 0.6,
        /// so 0.5 is used; a ratio of 0.5367 becomes 53.67, then 53, then 0.53. Flooring keeps the
        /// page inside the view.
        /// </summary>
        private void ExecutedZoomFit(object sender, ExecutedRoutedEventArgs e) {
            try {
                double editSize = JgScale.MmToPixelNoScale(ProjectMng.PageWidth() + 50);
                double editSizeY = JgScale.MmToPixelNoScale(ProjectMng.PageHeight() + 50);
                double xx = (editScrollViewer.ActualWidth - 25.0) / editSize;
                double yy = (editScrollViewer.ActualHeight - 25.0) / editSizeY;
                double value = xx < yy ? xx : yy;
                value *= 100;
                value = Math.Floor(value);
                value /= 100;
                UpdateViewScaleNum(value);
                // Both scroll offsets go to the page margin less 5 px, clamped at 0. Scrolling
                // runs after the scale change, so the offset is applied to the rescaled content.
                int offset = ProjectMng.PageMarginPixel - 5;
                if (offset < 0) {
                    offset = 0;
                }
                editScrollViewer.ScrollToHorizontalOffset(offset);
                editScrollViewer.ScrollToVerticalOffset(offset);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorZoom;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteZoomFit(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        #endregion

        #region グリッド操作コマンド

        /// <summary>
        /// Flips isShowGrid and keeps the menu item and toolbar button check marks in step with it,
        /// then has gridMng apply the new state.
        /// </summary>
        private void ExecutedShowGrid(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (isShowGrid) {
                    mnuShowGrid.IsChecked = false;
                    btShowGrid.IsChecked = false;
                    isShowGrid = false;
                }
                else {
                    mnuShowGrid.IsChecked = true;
                    btShowGrid.IsChecked = true;
                    isShowGrid = true;
                }
                gridMng.ShowGrid(isShowGrid);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorShowGrid;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Standard disable pattern: in point-change mode the shared effect is applied to both
        /// controls and the command is disabled; otherwise the effect is removed. It runs on every
        /// command requery, so the look follows the mode.
        /// </summary>
        private void CanExecuteShowGrid(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                btShowGrid.Effect = effect;
                mnuShowGrid.Effect = effect;
                e.CanExecute = false;
            }
            else {
                btShowGrid.Effect = null;
                mnuShowGrid.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// The snap setting is stored as an integer, and any nonzero value shows both controls as
        /// checked.
        /// </summary>
        public void SyncGridIntervalSnap() {
            if (Properties.Settings.Default.isSnapGrid == 0) {
                mnuGridIntervalSnap.IsChecked = false;
                btGridIntervalSnap.IsChecked = false;
            }
            else {
                mnuGridIntervalSnap.IsChecked = true;
                btGridIntervalSnap.IsChecked = true;
            }
        }

        private void ExecutedGridIntervalSnap(object sender, ExecutedRoutedEventArgs e) {
            // 1 − value flips 0 and 1. The project is also marked edited, so closing or
            // deactivating then sends a read request; the setting itself is persisted when
            // Window_Closing calls Save.
            Properties.Settings.Default.isSnapGrid = 1 - Properties.Settings.Default.isSnapGrid;
            shapeMng.IsEditedProj = true;
            SyncGridIntervalSnap();
        }

        /// <summary>
        /// Same disable-and-dim pattern as the grid toggle.
        /// </summary>
        private void CanExecuteGridIntervalSnap(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                btGridIntervalSnap.Effect = effect;
                mnuGridIntervalSnap.Effect = effect;
                e.CanExecute = false;
            }
            else {
                btGridIntervalSnap.Effect = null;
                mnuGridIntervalSnap.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Prefills the interval text and GridCode. ProjectMng.GridInterval changes only on OK, but
        /// the grid is redrawn with the current visibility either way.
        /// </summary>
        private void ExecutedGridIntervalSettings(object sender, ExecutedRoutedEventArgs e) {
            try {
                GridIntervalSettingDlg dlg = new GridIntervalSettingDlg();
                dlg.Owner = this;
                dlg.cbGridInterval.Text = ProjectMng.GridInterval.ToString(ParseInfo.Culture);
                dlg.GridCode = shapeMng.GridCode;
                bool? result = dlg.ShowDialog();
                if (result == true && result != null) {
                    ProjectMng.GridInterval = dlg.Interval;
                }
                gridMng.ShowGrid(isShowGrid);
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorGridIntervalSetting;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Disabled in point-change mode, but no control effect is applied.
        /// </summary>
        private void CanExecuteGridIntervalSettings(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                e.CanExecute = false;
            }
            else {
                e.CanExecute = true;
            }
        }
        #endregion

        #region レイヤ表示操作コマンド
        /// <summary>
        /// The choice between hiding and showing main-layer shapes follows isShowMain. The menu and
        /// toolbar check marks are set to match, visibility goes through shapeMng for
        /// LayerType.main, and the bitmap is re-rendered.
        /// </summary>
        private void ExecutedShowMain(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (isShowMain) {
                    mnuShowMain.IsChecked = false;
                    btShowMain.IsChecked = false;
                    shapeMng.SetShowAllShapes(false, LayerType.main);
                }
                else {
                    mnuShowMain.IsChecked = true;
                    btShowMain.IsChecked = true;
                    shapeMng.SetShowAllShapes(true, LayerType.main);
                }
                UpdateRenderBitmap();
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorShowMain;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same disable-and-dim pattern for the main-layer visibility controls.
        /// </summary>
        private void CanExecuteShowMain(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                btShowMain.Effect = effect;
                mnuShowMain.Effect = effect;
                e.CanExecute = false;
            }
            else {
                btShowMain.Effect = null;
                mnuShowMain.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Same toggle as the main layer, applied to LayerType.support and reporting ErrorShowSub.
        /// </summary>
        private void ExecutedShowSupport(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (isShowSupport) {
                    mnuShowSupport.IsChecked = false;
                    btShowSupport.IsChecked = false;
                    shapeMng.SetShowAllShapes(false, LayerType.support);
                }
                else {
                    mnuShowSupport.IsChecked = true;
                    btShowSupport.IsChecked = true;
                    shapeMng.SetShowAllShapes(true, LayerType.support);
                }
                UpdateRenderBitmap();
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorShowSub;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same disable-and-dim pattern for the support-layer controls.
        /// </summary>
        private void CanExecuteShowSupport(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                btShowSupport.Effect = effect;
                mnuShowSupport.Effect = effect;
                e.CanExecute = false;
            }
            else {
                btShowSupport.Effect = null;
                mnuShowSupport.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Same toggle applied to LayerType.import; hit testing on release also works on this
        /// layer.
        /// </summary>
        private void ExecutedShowImport(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (isShowImport) {
                    mnuShowImport.IsChecked = false;
                    btShowImport.IsChecked = false;
                    shapeMng.SetShowAllShapes(false, LayerType.import);
                }
                else {
                    mnuShowImport.IsChecked = true;
                    btShowImport.IsChecked = true;
                    shapeMng.SetShowAllShapes(true, LayerType.import);
                }
                UpdateRenderBitmap();
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorShowImport;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same disable-and-dim pattern for the import-layer controls.
        /// </summary>
        private void CanExecuteShowImport(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                btShowImport.Effect = effect;
                mnuShowImport.Effect = effect;
                e.CanExecute = false;
            }
            else {
                btShowImport.Effect = null;
                mnuShowImport.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Unlike the layer toggles, no shapes change here: only isShowOffline and the two check
        /// marks change, and then the bitmap is re-rendered.
        /// </summary>
        private void ExecutedShowOffline(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (isShowOffline) {
                    mnuShowOffline.IsChecked = false;
                    btShowOffline.IsChecked = false;
                    isShowOffline = false;
                }
                else {
                    mnuShowOffline.IsChecked = true;
                    btShowOffline.IsChecked = true;
                    isShowOffline = true;
                }
                UpdateRenderBitmap();
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorShowMain;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same disable-and-dim pattern for the offline controls.
        /// </summary>
        private void CanExecuteShowOffline(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                btShowOffline.Effect = effect;
                mnuShowOffline.Effect = effect;
                e.CanExecute = false;
            }
            else {
                btShowOffline.Effect = null;
                mnuShowOffline.Effect = null;
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// A menu-only toggle with no toolbar button; only isShowPointNo and the menu check change
        /// before the re-render.
        /// </summary>
        private void ExecutedShowPointNo(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (isShowPointNo) {
                    mnuShowPointNo.IsChecked = false;
                    isShowPointNo = false;
                }
                else {
                    mnuShowPointNo.IsChecked = true;
                    isShowPointNo = true;
                }
                UpdateRenderBitmap();
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorShowMain;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Only the menu item is dimmed, because this toggle has no toolbar button.
        /// </summary>
        private void CanExecuteShowPointNo(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                mnuShowPointNo.Effect = effect;
                e.CanExecute = false;
            }
            else {
                mnuShowPointNo.Effect = null;
                e.CanExecute = true;
            }
        }

        #endregion

        #region サイズ変更機能コマンド

        /// <summary>
        /// Opens the tool dialog prefilled from ProjectMng and writes every value back only on OK;
        /// Cancel leaves the project untouched. The menu item's check mark is cleared on entry.
        /// </summary>
        private void ExecuteToolSetting(object sender, ExecutedRoutedEventArgs e) {
            try {
                mnuToolSetting.IsChecked = false;
                ToolSettingDlg dlg = new ToolSettingDlg();
                dlg.Owner = this;
                // CIRCLE and any unlisted shape type both preselect the circle button.
                switch (ProjectMng.ToolShape_Type) {
                    case ToolShapeType.RECTANGLE:
                        dlg.rbRectangle.IsChecked = true;
                        break;
                    case ToolShapeType.OVAL:
                        dlg.rbOval.IsChecked = true;
                        break;
                    case ToolShapeType.CIRCLE:
                    default:
                        dlg.rbCircle.IsChecked = true;
                        break;
                }
                dlg.set_ToolWidth(ProjectMng.ToolWidth);
                dlg.set_ToolHeight(ProjectMng.ToolHeight);
                dlg.set_ToolMountingAngle(ProjectMng.ToolMountingAangle);
                // The slider shows the negated level: a stored 3 appears as −3. On OK the level is
                // read from dlg.ToolViewLevel, not from the slider value.
                dlg.sdToolViewLevel.Value = -ProjectMng.ToolViewLevel;
                dlg.cb_CheckIsShow.IsChecked = ProjectMng.ToolIsShow;
                if (ProjectMng.ToolOffsetType == true) {
                    dlg.rb_OffsetSelectType1.IsChecked = true;
                }
                else {
                    dlg.rb_OffsetSelectType2.IsChecked = true;
                }
                // The warning list is rebuilt on each open with three entries, so ToolWarLvl is
                // used as an index 0 to 2, and the selected index is stored back unchanged.
                dlg.cbToolWarning.Items.Clear();
                dlg.cbToolWarning.Items.Add(Properties.Resources.ToolWarningLevel0);
                dlg.cbToolWarning.Items.Add(Properties.Resources.ToolWarningLevel1);
                dlg.cbToolWarning.Items.Add(Properties.Resources.ToolWarningLevel2);
                dlg.cbToolWarning.SelectedIndex = ProjectMng.ToolWarLvl;
                dlg.cbToolWarning.Focusable = false;
                dlg.cbToolWarning.IsEditable = false;
                bool? result = dlg.ShowDialog();
                if (result == true && result != null) {
                    ProjectMng.ToolShape_Type = dlg.ToolShape_Type;
                    ProjectMng.ToolWidth = dlg.ToolWidth_mm;
                    ProjectMng.ToolHeight = dlg.ToolHeight_mm;
                    ProjectMng.ToolMountingAangle = dlg.ToolMountAngle_Deg;
                    ProjectMng.ToolViewLevel = dlg.ToolViewLevel;
                    // Only for circles is ToolSize set, copied from the width; for other shapes it
                    // keeps its earlier value.
                    if (ProjectMng.ToolShape_Type == ToolShapeType.CIRCLE) {
                        ProjectMng.ToolSize = ProjectMng.ToolWidth;
                    }
                    ProjectMng.ToolWarLvl = dlg.cbToolWarning.SelectedIndex;
                    // IsChecked is nullable; only an explicit false hides the tool, and null
                    // counts as shown.
                    if (dlg.cb_CheckIsShow.IsChecked == false) {
                        ProjectMng.ToolIsShow = false;
                    }
                    else {
                        ProjectMng.ToolIsShow = true;
                    }
                    // Keeps shapeMng's image flag in step with the show setting.
                    shapeMng.IsEnableExecImg = ProjectMng.ToolIsShow;

                    // サイズ計算方式の保存
                    if (dlg.rb_OffsetSelectType1.IsChecked == true) {
                        ProjectMng.ToolOffsetType = true;
                    }
                    else {
                        ProjectMng.ToolOffsetType = false;
                    }
                    // After a commit the view returns to edit mode, the project is marked edited,
                    // and the layer controls and all canvases are refreshed.
                    UpdateEditShapeControl(EditMode.edit);
                    shapeMng.IsEditedProj = true;
                    UpdateEditLayerControl();
                    UpdateViewAllCanvas();
                }
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorToolSetting;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CanExecuteToolSetting(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                mnuToolSetting.Effect = effect;
                e.CanExecute = false;
            }
            else {
                mnuToolSetting.Effect = null;
                e.CanExecute = true;
            }
        }
        #endregion

        #region 言語変更
        /// <summary>
        /// Any stored language other than the Japanese string preselects English. On OK the choice
        /// is saved at once, the culture is switched through CultureResources and the shape
        /// tooltips are refreshed; Cancel changes nothing.
        /// </summary>
        private void ExecutedChangeLanguage(object sender, ExecutedRoutedEventArgs e) {
            ChangeLanguageDlg dlg = new ChangeLanguageDlg();
            dlg.Owner = this;
            if (Properties.Settings.Default.appLanguage == CultureString.JPNString) {
                dlg.rb_Japanese.IsChecked = true;
                dlg.rb_English.IsChecked = false;
            }
            else {
                dlg.rb_Japanese.IsChecked = false;
                dlg.rb_English.IsChecked = true;
            }
            bool? b = dlg.ShowDialog();
            if (b == true && b != null) {
                string language = string.Empty;
                if (dlg.rb_Japanese.IsChecked == true) {
                    language = CultureString.JPNString;
                }
                else {
                    language = CultureString.EngString;
                }
                Properties.Settings.Default.appLanguage = language;
                Properties.Settings.Default.Save();
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo(language);
                CultureResources.ChangeCulture(culture);
                shapeMng.UpdateTooltips();
            }
        }

        /// <summary>
        /// Disabled in point-change mode, with no effect applied to any control.
        /// </summary>
        private void CanExcecuteChangeLanguage(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                e.CanExecute = false;
            }
            else {
                e.CanExecute = true;
            }
        }
        #endregion

        #region レイヤ有効化
        /// <summary>
        /// Pressing once makes main the active layer, from any other layer; pressing while main is
        /// active sets none. Tool-offset mode falls back to edit mode so the layer controls refresh
        /// for a normal edit state.
        /// </summary>
        private void ExecutedEnableMain(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (AppSettings.ActiveLayer == LayerType.main) {
                    AppSettings.ActiveLayer = LayerType.none;
                }
                else {
                    AppSettings.ActiveLayer = LayerType.main;
                }

                if (AppSettings.ActiveEditMode == EditMode.tooloffset) {
                    UpdateEditShapeControl(EditMode.edit);
                }
                UpdateEditLayerControl();

                // For each shape, the main path and its start, end and arc point paths are passed
                // in that order, so if PathToTopInGroup raises a path within its group, the arc
                // point ends uppermost.
                foreach (JgShape shape in shapeMng.JgShapeList) {
                    canvasMng.PathToTopInGroup(shape.PathMain);
                    canvasMng.PathToTopInGroup(shape.PathStartPoint);
                    canvasMng.PathToTopInGroup(shape.PathEndPoint);
                    canvasMng.PathToTopInGroup(shape.PathArcPoint);
                }
                UpdateViewAllCanvas();
            }
            catch (Exception) {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorEnableLayer;
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same disable-and-dim pattern for the main-layer activation button and menu item.
        /// </summary>
        private void CanExecuteEnableMain(object sender, CanExecuteRoutedEventArgs e) {
            if (AppSettings.IsPointChanging) {
                btEnableMain.Effect = effect;
                mnuEnableMain.Effect = effect;
                e.CanExecute = false;
            }
            else {
                btEnableMain.Effect = null;
                mnuEnableMain.Effect = null;
                e.CanExecute = true;
            }
        }
        #endregion
    }
}
