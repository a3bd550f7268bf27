/*
 * Handles the main window's import, background image, page setup and editor-sync commands. Most
 * CanExecute handlers disable their command while AppSettings.IsPointChanging is set. Settings
 * handlers copy dialog values into shapeMng or ProjectMng, swapping X and Y when IsAxisHorizontalX
 * is false. Sync is driven by wndProc messages. ExecutedJRCSync waits on a named write-end event
 * and then loads shapes from shared memory. syncWriteProcess writes shapes to shared memory and
 * then waits on a read-end event. Each wait runs on a BackgroundWorker behind a modal SyncWaitDlg,
 * and the two share the m_isWaitCanceled, m_isWaitEnd and m_isWaitSuccessed flags.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvovo
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        //----------------------------------
        // 初期化
        //----------------------------------

        /// <summary>
        /// エクスポート実行可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteJcsExport(object sender, CanExecuteRoutedEventArgs e)
        {
            // ポイントの変更中の時は実行できない
            if (AppSettings.IsPointChanging == true)
            {
                // ExecutedBkImageSettings sets IsPointChanging while the modeless image dialog is
                // open, and ImageSettingsDlg_Closed clears it, so this command stays greyed out
                // for as long as that dialog is shown.
                e.CanExecute = false;
                return;
            }

            // In every other state the command is enabled, with no further checks.
            e.CanExecute = true;
        }

        /// <summary>
        /// DXFインポート実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedDxfImport(object sender, ExecutedRoutedEventArgs e)
        {
            // Flow: show the import dialog, remove the existing import shapes, read the DXF file
            // into shapeMng unless delete was chosen, then mark the project edited and redraw. Any
            // exception from these steps ends in the single error box below.
            try
            {
                // インポート設定
                ImportSettingsDlg dlg = new ImportSettingsDlg();
                // The flag passed here is false, while the Gerber handler passes true. This is the
                // only difference in how the two handlers set up the dialog.
                dlg.SetImportType(false);
                // The dialog is owned by the application's main window and centred on it, so it
                // stays in front of that window while it is modal.
                dlg.Owner = Application.Current.MainWindow;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog returns a nullable bool, and only an explicit true continues.
                // Cancelling or closing the dialog leaves the current import shapes untouched. On
                // true, the import shapes are deleted even when the dialog's delete option was
                // chosen, which makes that option a plain clear.
                if (dlg.ShowDialog() == true)
                {
                    // 全てのインポート図形削除
                    shapeMng.DeleteImportShapes();

                    // 削除指定では無い場合
                    if (dlg.ExReturnCodeIsDelete == false)
                    {
                        // マウスのキャプチャー
                        this.CaptureMouse();
                        // The mouse is captured so the wait cursor is shown over the whole window
                        // during the read. The finally block restores the cursor on every path,
                        // including the delete-only path where capture was never taken.
                        Cursor = Cursors.Wait;

                        // 読み込み用インスタンス生成
                        DxfReader reader = new DxfReader(shapeMng);

                        // With a vertical X axis, the dialog's offsets are passed in swapped
                        // order. For example, a dialog OffsetX of 10 and OffsetY of 5 reach the
                        // reader as 5 then 10. After the read, the project is flagged as edited
                        // and the undo list is cleared, so earlier edits can no longer be undone.
                        if (!ProjectMng.IsAxisHorizontalX)
                        {
                            // 変換情報設定(Y水平時は左右反転を上下反転、上下反転を左右反転とみなす)
                            // 単位をmm固定とし、X軸Y軸の値は交換する
                            reader.SetConvertInfo(dlg.cbRevHorizontal.IsChecked.Value,
                                                  dlg.cbRevVertical.IsChecked.Value,
                                                  dlg.OffsetY, dlg.OffsetX,
                                                  0, 0, 0, 1, dlg.rbInch.IsChecked.Value,
                                                  dlg.cb_ExchangeXY.IsChecked.Value);
                        }
                        else
                        {
                            // 変換情報設定
                            reader.SetConvertInfo(dlg.cbRevHorizontal.IsChecked.Value,
                                                  dlg.cbRevVertical.IsChecked.Value,
                                                  dlg.OffsetX, dlg.OffsetY,
                                                  0, 0, 0, 1, dlg.rbInch.IsChecked.Value,
                                                  dlg.cb_ExchangeXY.IsChecked.Value);
                        }

                        // ファイルから読み込み
                        reader.ReadFromFile(dlg.tbFilePath.Text);
                    }

                    // 編集有り
                    shapeMng.IsEditedProj = true;

                    // Undoリストクリア
                    shapeMng.ClearUndoList();

                    // 全キャンバスを更新
                    UpdateRenderBitmap();
                }
            }
            catch (Exception)
            {
                // The exception detail is discarded and only the DXF import error text is shown.
                // Import shapes deleted before the failure stay deleted.
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorDxfImport;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs whether the import succeeded, failed or was cancelled, so the window never
                // stays on the wait cursor.
                Cursor = Cursors.Arrow;
                this.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// インポート実行可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteDxfImport(object sender, CanExecuteRoutedEventArgs e)
        {
            // ポイントの変更中の時は実行できない
            if (AppSettings.IsPointChanging == true)
            {
                // Blocked while a point is being changed, for the same reason as the other import
                // commands.
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// ガーバーインポート実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedGerberImport(object sender, ExecutedRoutedEventArgs e)
        {
            // Same flow as the DXF import, except that a JcsReader reads the dialog's TempPath
            // into the import layer and that temporary file is deleted afterwards.
            try
            {
                // インポート設定
                ImportSettingsDlg dlg = new ImportSettingsDlg();
                // The flag passed here is true, while the DXF handler passes false.
                dlg.SetImportType(true);
                dlg.Owner = Application.Current.MainWindow;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (dlg.ShowDialog() == true)
                {
                    // 全てのインポート図形削除
                    shapeMng.DeleteImportShapes();

                    // 削除指定では無い場合
                    if (dlg.ExReturnCodeIsDelete == false)
                    {
                        // マウスのキャプチャー
                        this.CaptureMouse();
                        // The finally block below undoes this wait cursor and the mouse capture on
                        // every exit path.
                        Cursor = Cursors.Wait;

                        // 読み込み用インスタンス生成
                        JcsReader reader = new JcsReader();

                        // 読み込み情報設定
                        reader.SetReadInfo(shapeMng);

                        // Applies the same axis swap as the DXF handler: the dialog's OffsetY goes
                        // first when the horizontal axis is Y.
                        if (!ProjectMng.IsAxisHorizontalX)
                        {
                            // 変換情報設定(Y水平時は左右反転を上下反転、上下反転を左右反転とみなす)
                            // 単位をmm固定とし、X軸Y軸の値は交換する
                            reader.SetConvertInfo(dlg.cbRevHorizontal.IsChecked.Value,
                                                  dlg.cbRevVertical.IsChecked.Value,
                                                  dlg.OffsetY, dlg.OffsetX,
                                                  0, 0, 0, 1, dlg.rbInch.IsChecked.Value,
                                                  dlg.cb_ExchangeXY.IsChecked.Value);
                        }
                        else
                        {
                            // 変換情報設定
                            reader.SetConvertInfo(dlg.cbRevHorizontal.IsChecked.Value,
                                                  dlg.cbRevVertical.IsChecked.Value,
                                                  dlg.OffsetX, dlg.OffsetY,
                                                  0, 0, 0, 1, dlg.rbInch.IsChecked.Value,
                                                  dlg.cb_ExchangeXY.IsChecked.Value);
                        }

                        // ファイルから読み込み
                        reader.ReadFromFile(dlg.TempPath, LayerType.import);

                        // Runs only after ReadFromFile has returned. An exception from the read
                        // jumps to the catch before reaching this line.
                        File.Delete(dlg.TempPath);
                    }

                    // 編集有り
                    shapeMng.IsEditedProj = true;

                    // Undoリストクリア
                    shapeMng.ClearUndoList();

                    // 全キャンバスを更新
                    UpdateRenderBitmap();
                }
            }
            catch (Exception)
            {
                // The Gerber error text is shown instead of the exception detail.
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorGerberImport;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Restores the normal cursor and releases the capture, even when the user
                // cancelled the dialog.
                Cursor = Cursors.Arrow;
                this.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// インポート実行可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteGerberImport(object sender, CanExecuteRoutedEventArgs e)
        {
            // ポイントの変更中の時は実行できない
            if (AppSettings.IsPointChanging == true)
            {
                // While a point is being changed, the Gerber import is disabled.
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// インポートクリア実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedClearImport(object sender, ExecutedRoutedEventArgs e)
        {
            // Asks for confirmation, then deletes every import shape. As with the imports, the
            // edited flag is set and the undo list is cleared.
            try
            {
                // インポートしたデータのクリア
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ConfirmClearImportData;
                // A Yes/No box with an exclamation icon; only the two buttons are offered.
                MessageBoxResult result = MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                // Only No skips the clear, because default shares the Yes branch. Any result other
                // than No therefore clears the import.
                switch (result)
                {
                    // 「いいえ」
                    case MessageBoxResult.No:
                        // Nothing changes on No, and the project keeps its edited state.
                        break;

                    // 「はい」
                    case MessageBoxResult.Yes:
                    // Falls into the same statements as Yes.
                    default:
                        // 全てのインポート図形削除
                        shapeMng.DeleteImportShapes();

                        // 編集有り
                        shapeMng.IsEditedProj = true;

                        // Undoリストクリア
                        shapeMng.ClearUndoList();

                        // 全キャンバスを更新
                        UpdateRenderBitmap();
                        // After the clear, UpdateRenderBitmap redraws every canvas, so the removed
                        // shapes disappear at once.
                        break;
                }
            }
            catch (Exception)
            {
                // Failures show the clear-import error text, and the exception itself is not
                // reported.
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorClearImport;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// インポートクリア可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteClearImport(object sender, CanExecuteRoutedEventArgs e)
        {

            // ポイントの変更中の時は実行できない
            if (AppSettings.IsPointChanging == true)
            {
                // Disabled during a point change, like the import commands.
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// 下敷き画像削除実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedClearBkImage(object sender, ExecutedRoutedEventArgs e)
        {
            // Confirms, then removes the background image from both the window and ProjectMng,
            // marks the project edited and redraws the background.
            try
            {
                // 下敷き画像のクリア
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ConfirmClearBkImage;
                MessageBoxResult result = MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                switch (result)
                {
                    // 「いいえ」
                    case MessageBoxResult.No:
                        break;

                    // 「はい」
                    case MessageBoxResult.Yes:
                    default:
                        // ResetBkImage on the window and ProjectMng.ResetBkImage are both called.
                        // Resetting only one of them would leave the image either still drawn or
                        // still stored in the project.
                        ResetBkImage();
                        ProjectMng.ResetBkImage();
                        shapeMng.IsEditedProj = true;
                        UpdateBkImage();
                        break;
                }
            }
            catch (Exception)
            {
                // Errors during the reset show the background image clear message.
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorClearBkImage;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 下敷き画像削除可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteClearBkImage(object sender, CanExecuteRoutedEventArgs e)
        {
            // ポイントの変更中の時は実行できない
            if (AppSettings.IsPointChanging == true)
            {
                // Disabled while a point is being changed.
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// 下敷き画像設定実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedBkImageSettings(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the image settings dialog modelessly with Show, keeps it in m_imageSettingsDlg
            // and sets IsPointChanging so the guarded commands are disabled.
            // ImageSettingsDlg_Closed applies the result later.
            try
            {
                // 描画モードにする
                UpdateEditShapeControl(EditMode.edit);

                // 下敷き画像ダイアログ作成
                m_imageSettingsDlg = new ImageSettingsDlg(ProjectMng.IsAxisHorizontalX);

                // 値を設定
                m_imageSettingsDlg.tbFilePath.Text = ProjectMng.BkImagePath;
                // Scale, opacity and angle are copied unchanged. Only the offsets and the rotation
                // centre need the coordinate mapping below.
                m_imageSettingsDlg.Scale = ProjectMng.ImageScale;
                m_imageSettingsDlg.ImageOpacity = ProjectMng.ImageOpacity;
                m_imageSettingsDlg.RotateAngle = ProjectMng.RotateAngle;

                // Project-stored offsets are mapped into dialog coordinates: first the sign is
                // flipped for each reversed axis, then X and Y are swapped for a vertical axis.
                // Example: ImageOffsetX 3, ImageOffsetY 4, horizontal reverse on, vertical axis
                // gives -3, then after the swap OffsetX 4 and OffsetY -3.
                double offsetX = ProjectMng.ImageOffsetX;
                double offsetY = ProjectMng.ImageOffsetY;
                double centerX = ProjectMng.RotateCenterX;
                double centerY = ProjectMng.RotateCenterY;

                // 左右反転
                if (ProjectMng.IsNeedReverseHorizontal == true)
                {
                    // Horizontal reversal negates both the X offset and the X rotation centre, so
                    // the two stay consistent.
                    offsetX *= -1;
                    centerX *= -1;
                }

                // 上下反転
                if (ProjectMng.IsNeedReverseVertical == true)
                {
                    // Vertical reversal treats the Y pair the same way.
                    offsetY *= -1;
                    centerY *= -1;
                }

                // 縦のとき
                if (ProjectMng.IsAxisHorizontalX == false)
                {
                    // 値を交換する
                    double tmpValue = offsetX;
                    // The swap runs after the negation. ImageSettingsDlg_Closed undoes these steps
                    // in reverse order.
                    offsetX = offsetY;
                    offsetY = tmpValue;

                    tmpValue = centerX;
                    centerX = centerY;
                    centerY = tmpValue;
                }

                // ダイアログに値を設定
                m_imageSettingsDlg.OffsetX = offsetX;
                // The dialog receives its offsets and centre in the same axis orientation it was
                // constructed with, IsAxisHorizontalX.
                m_imageSettingsDlg.OffsetY = offsetY;
                m_imageSettingsDlg.CenterX = centerX;
                m_imageSettingsDlg.CenterY = centerY;

                // 指定点の設定を行う為の関数設定
                m_imageSettingsDlg.OpenDesignatePointEventHandler = new OpenDesignatePointEventHandler(openDesignatePoints);
                // These delegates let the dialog call back into the window's openDesignatePoints,
                // closeDesignatePoints and changeDesignatePoints while it is open.
                m_imageSettingsDlg.CloseDesignatePointEventHandler = new CloseDesignatePointEventHandler(closeDesignatePoints);
                // Because Show does not block, the result is handled in ImageSettingsDlg_Closed.
                // IsPointChanging is set only once Show has returned without throwing.
                m_imageSettingsDlg.ChangeDesignatePointEventHandler = new ChangeDesignatePointEventHandler(changeDesignatePoints);

                // イベントの追加
                m_imageSettingsDlg.Closed += new EventHandler(ImageSettingsDlg_Closed);

                // 親ウィンドウの設定
                m_imageSettingsDlg.Owner = this;

                // ダイアログ表示
                m_imageSettingsDlg.Show();

                // ポイント変更中にする
                AppSettings.IsPointChanging = true;
            }
            catch (Exception)
            {
                // If setup throws before IsPointChanging is set, the commands remain enabled and
                // m_imageSettingsDlg may still reference the unshown dialog.
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorBkImageSettings;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 下敷き画像設定ダイアログが閉じられた時のイベント
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ImageSettingsDlg_Closed(object sender, EventArgs e)
        {
            // ポイント変更中を解除
            AppSettings.IsPointChanging = false;

            // IsPointChanging is cleared before the try, so the guarded commands become enabled
            // again even if applying the result fails.
            try
            {
                // ダイアログ取得
                ImageSettingsDlg dlg = sender as ImageSettingsDlg;

                // 「OK」の時
                if (dlg.Result == true)
                {
                    // 現在の下敷き画像を削除
                    ResetBkImage();
                    // On OK the current image is removed from the window and from ProjectMng
                    // before the delete option is checked. Choosing delete therefore leaves no
                    // image at all.
                    ProjectMng.ResetBkImage();

                    // 「削除指定」で無い場合
                    if (dlg.ExReturnCodeIsDelete == false)
                    {
                        // 画像読み込み
                        LoadBkImage(dlg.tbFilePath.Text);

                        // 画像設定
                        ProjectMng.ImageScale = dlg.Scale;
                        // Scale, opacity and angle come straight from the dialog.
                        ProjectMng.ImageOpacity = dlg.ImageOpacity;
                        ProjectMng.RotateAngle = dlg.RotateAngle;
                        // Undoes the mapping applied when the dialog opened: first swap back for a
                        // vertical axis, then negate. Continuing the earlier example, OffsetX 4
                        // and OffsetY -3 give ImageOffsetX -3 and ImageOffsetY 4, then the
                        // horizontal reverse gives 3, 4 again.
                        if (ProjectMng.IsAxisHorizontalX == true)
                        {
                            ProjectMng.ImageOffsetX = dlg.OffsetX;
                            ProjectMng.ImageOffsetY = dlg.OffsetY;
                            ProjectMng.RotateCenterX = dlg.CenterX;
                            ProjectMng.RotateCenterY = dlg.CenterY;
                        }
                        else
                        {
                            ProjectMng.ImageOffsetX = dlg.OffsetY;
                            ProjectMng.ImageOffsetY = dlg.OffsetX;
                            ProjectMng.RotateCenterX = dlg.CenterY;
                            ProjectMng.RotateCenterY = dlg.CenterX;
                        }

                        // 左右反転
                        if (ProjectMng.IsNeedReverseHorizontal == true)
                        {
                            // Negation is applied in project axes after the swap. This order
                            // matters when only one of the two reverse flags is set.
                            ProjectMng.ImageOffsetX *= -1;
                            ProjectMng.RotateCenterX *= -1;
                        }

                        // 上下反転
                        if (ProjectMng.IsNeedReverseVertical == true)
                        {
                            // The vertical reverse flips the Y offset and the Y centre together.
                            ProjectMng.ImageOffsetY *= -1;
                            ProjectMng.RotateCenterY *= -1;
                        }

                    }

                    // 編集有にする
                    shapeMng.IsEditedProj = true;

                    // 背景画像更新
                    UpdateBkImage();
                }
            }
            catch (Exception)
            {
                // Shows the same error text as the opening handler. The cleanup below still runs
                // after the message.
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorBkImageSettings;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // The reference is dropped on every outcome, so a later open always creates a fresh
            // dialog.
            m_imageSettingsDlg = null;

            // If a designate-point setting was still active when the dialog closed, the flag is
            // reset and the editor returns to edit mode.
            if (AppSettings.IsDesignatePointSetting == true)
            {
                AppSettings.IsDesignatePointSetting = false;

                // 描画モードにする
                UpdateEditShapeControl(EditMode.edit);
            }
        }

        /// <summary>
        /// 下敷き画像設定可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteBkImageSettings(object sender, CanExecuteRoutedEventArgs e)
        {
            // ポイントの変更中の時は実行できない
            if (AppSettings.IsPointChanging == true)
            {
                // Disabled while a point is being changed.
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// ページ設定実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedPageSettings(object sender, ExecutedRoutedEventArgs e)
        {
            // Shows the page settings dialog modally. Its X/Y text boxes are screen axes, so they
            // map to the project's Y/X bounds when IsAxisHorizontalX is false.
            try
            {
                // ページ設定ダイアログ作成
                ProjSettingsDlg dlg = new ProjSettingsDlg();

                // 値を設定
                // 横軸=X の時
                if (ProjectMng.IsAxisHorizontalX == true)
                {
                    // Values are formatted with ParseInfo.Culture, so the same decimal format is
                    // written to and read back from the text boxes.
                    dlg.tbMinX.Text = ProjectMng.PageMinPosX.ToString(ParseInfo.Culture);
                    dlg.tbMaxX.Text = ProjectMng.PageMaxPosX.ToString(ParseInfo.Culture);
                    dlg.tbMinY.Text = ProjectMng.PageMinPosY.ToString(ParseInfo.Culture);
                    dlg.tbMaxY.Text = ProjectMng.PageMaxPosY.ToString(ParseInfo.Culture);
                }
                else
                {
                    // With a vertical axis the fields are crossed over. For example, a PageMinPosY
                    // of -50 appears in tbMinX.
                    dlg.tbMinX.Text = ProjectMng.PageMinPosY.ToString(ParseInfo.Culture);
                    dlg.tbMaxX.Text = ProjectMng.PageMaxPosY.ToString(ParseInfo.Culture);
                    dlg.tbMinY.Text = ProjectMng.PageMinPosX.ToString(ParseInfo.Culture);
                    dlg.tbMaxY.Text = ProjectMng.PageMaxPosX.ToString(ParseInfo.Culture);
               }

                // The reverse flags and the margin are not axis-dependent, so they are copied
                // directly.
                dlg.cbReverseX.IsChecked = ProjectMng.IsNeedReverseHorizontal;
                dlg.cbReverseY.IsChecked = ProjectMng.IsNeedReverseVertical;
                dlg.tbSpacePixel.Text = ProjectMng.PageMarginPixel.ToString(ParseInfo.Culture);
                dlg.rbHorizontalX.IsChecked = ProjectMng.IsAxisHorizontalX;
                dlg.rbHorizontalY.IsChecked = !ProjectMng.IsAxisHorizontalX;

                // 親ウィンドウの設定
                dlg.Owner = Application.Current.MainWindow;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Only an explicit OK writes the values back into ProjectMng.
                if (dlg.ShowDialog() == true)
                {
                    // The axis choice is stored first because the branch below reads it. If the
                    // user switched orientation, the text boxes are interpreted under the new
                    // orientation.
                    ProjectMng.IsAxisHorizontalX = dlg.rbHorizontalX.IsChecked.Value;

                    // 横軸=X の時
                    if (ProjectMng.IsAxisHorizontalX == true)
                    {
                        // Screen X maps to project X when the horizontal axis is X.
                        ProjectMng.PageMinPosX = JgUtility.ParseStrToDouble(dlg.tbMinX.Text);
                        ProjectMng.PageMaxPosX = JgUtility.ParseStrToDouble(dlg.tbMaxX.Text);
                        ProjectMng.PageMinPosY = JgUtility.ParseStrToDouble(dlg.tbMinY.Text);
                        ProjectMng.PageMaxPosY = JgUtility.ParseStrToDouble(dlg.tbMaxY.Text);
                    }
                    else
                    {
                        // Screen Y maps to project X when the horizontal axis is Y, which is the
                        // inverse of the loading branch.
                        ProjectMng.PageMinPosX = JgUtility.ParseStrToDouble(dlg.tbMinY.Text);
                        ProjectMng.PageMaxPosX = JgUtility.ParseStrToDouble(dlg.tbMaxY.Text);
                        ProjectMng.PageMinPosY = JgUtility.ParseStrToDouble(dlg.tbMinX.Text);
                        ProjectMng.PageMaxPosY = JgUtility.ParseStrToDouble(dlg.tbMaxX.Text);
                    }

                    // The reverse flags are stored unchanged; they affect later mapping of image
                    // offsets and imported shapes.
                    ProjectMng.IsNeedReverseHorizontal = dlg.cbReverseX.IsChecked.Value;
                    ProjectMng.IsNeedReverseVertical = dlg.cbReverseY.IsChecked.Value;
                    // The margin in pixels is parsed as an integer with JgUtility.ParseStrToInt.
                    ProjectMng.PageMarginPixel = JgUtility.ParseStrToInt(dlg.tbSpacePixel.Text);

                    // 更新
                    shapeMng.IsEditedProj = true;
                    // Marks the project edited and redraws every canvas with the new bounds and
                    // orientation.
                    UpdateViewAllCanvas();
                }
            }
            catch (Exception)
            {
                // Errors during the dialog or while storing values show the page settings error.
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorPageSettings;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// ページ設定可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecutePageSettings(object sender, CanExecuteRoutedEventArgs e)
        {
            // ポイントの変更中の時は実行できない,ボタンのエフェクトグレー色
            if (AppSettings.IsPointChanging == true)
            {
                // Besides disabling the command, the shared effect is put on the toolbar button
                // and the menu item so they look greyed out.
                btPageSettings.Effect = effect;
                mnuPageSettings.Effect = effect;
                e.CanExecute = false;
                return;
            }
            else
            {
                // Clearing the effect restores their normal look, because WPF calls this handler
                // again whenever it re-evaluates commands.
                btPageSettings.Effect = null;
                mnuPageSettings.Effect = null;

            }

            e.CanExecute = true;
        }

        /// <summary>
        /// 終了実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedClose(object sender, ExecutedRoutedEventArgs e)
        {
            // Closing from here goes through the window's normal close sequence, like a click on
            // the title bar close button.
            Close();
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteClose(object sender, CanExecuteRoutedEventArgs e)
        {
            // Close is never blocked, not even while a point is being changed.
            e.CanExecute = true;
        }

        //----------------------------------
        // メッセージ処理
        //----------------------------------

        /// <summary>
        /// ウィンドウプロシージャ
        /// </summary>
        /// <param name="hwnd">ウィンドウハンドル</param>
        /// <param name="msg">メッセージ識別値</param>
        /// <param name="wParam">メッセージパラメータ</param>
        /// <param name="lParam">メッセージパラメータ</param>
        /// <param name="handled">メッセージ処理</param>
        /// <returns>戻り値</returns>
        private IntPtr wndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Window message hook. Messages not listed return IntPtr.Zero and leave handled false,
            // so the default processing still runs. Every sync message sets handled to true.
            IntPtr retVal = IntPtr.Zero;

            switch (msg)
            {
                // wParam is passed unchanged to syncMng, and its return value is the message
                // result.
                case (int)SyncMng.SyncWindowMessage.SyncStart:
                    handled = true;
                    retVal = syncMng.ReceiveSyncStart(wParam);
                    break;

                // The window's syncWriteProcess is handed to syncMng as the SyncWriteProcess
                // callback, together with the read-end event name built from SyncCode.
                case (int)SyncMng.SyncWindowMessage.SyncBegin:
                    handled = true;
                    string eventName2 = string.Format(Properties.Resources.SyncReadEndEventName, syncMng.SyncCode);
                    retVal = syncMng.ReceiveSyncBegin(new SyncWriteProcess(this.syncWriteProcess), eventName2);
                    break;

                // The LastError enum is returned as its integer value.
                case (int)SyncMng.SyncWindowMessage.GetLastError:
                    handled = true;
                    retVal = (IntPtr)(int)syncMng.LastError;
                    break;

                // The window closes whatever ReceiveSyncFinish returns, and isEnd is not examined.
                case (int)SyncMng.SyncWindowMessage.SyncEnd:
                    handled = true;
                    bool isEnd = syncMng.ReceiveSyncFinish();
                    Close();
                    break;

                // SyncCode is held as a decimal string. It is returned as the int with the same 32
                // bits, and -1 is returned when it is empty or fails to parse.
                case (int)SyncMng.SyncWindowMessage.GetSyncCode:
                    handled = true;
                    if (string.IsNullOrEmpty(syncMng.SyncCode) == false)
                    {
                        int code = 0;
                        try
                        {
                            // uint の値をそのまま int 型にキャストできないので、一度変換を行う
                            uint decCode = uint.Parse(syncMng.SyncCode);
                            // Example: "3000000000" parses as a uint, and its four bytes read back
                            // as the int -1294967296. A plain cast from such a uint could throw in
                            // a checked context.
                            byte[] convData = BitConverter.GetBytes(decCode);

                            // The bytes are read in the same machine order they were written in,
                            // so the bit pattern is kept exactly.
                            code = BitConverter.ToInt32(convData, 0);
                        }
                        catch (Exception ex)
                        {
                            // The error is only logged; break then leaves the switch with -1 as
                            // the result.
                            Console.WriteLine($"Error ConvertSyncCode. {ex}");
                            retVal = (IntPtr)(-1);
                            break;
                        }

                        // A successful conversion is returned as the message result.
                        retVal = new IntPtr(code);
                    }
                    else
                    {
                        // -1 also marks the case where no sync code is set.
                        retVal = (IntPtr)(-1);
                    }
                    
                    break;

                // The sync state is returned as 1 or 0.
                case (int)SyncMng.SyncWindowMessage.IsSync:
                    handled = true;
                    if (syncMng.IsSync == true)
                    {
                        retVal = (IntPtr)1;
                    }
                    else
                    {
                        retVal = (IntPtr)0;
                    }
                    break;
                // Runs the whole editor sync, including its modal wait dialog, synchronously
                // inside this message. ExecutedJRCSync does not read its sender or args, so nulls
                // are passed.
                case (int)SyncMng.SyncWindowMessage.WriteRequest:
                    handled = true;
                    ExecutedJRCSync(null, null);
                    retVal = (IntPtr)1;
                    // Both flags are cleared here again after the sync, and 1 is returned even
                    // when the sync failed internally.
                    shapeMng.IsEditedProj = false;
                    // シーリング図形からのポイント変更通知を受け取り、
                    // ポイントにシーリング図形は紐づいてないため真偽値をfalseに上書き
                    shapeMng.IsMisMatchWithCPoints = false;

                    break;
            }

            // For unlisted messages this stays IntPtr.Zero.
            return retVal;
        }

        //----------------------------------
        // エディタ同期
        //----------------------------------

        /// <summary>
        /// エディタ同期実行可否
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CanExecuteJRCSync(object sender, CanExecuteRoutedEventArgs e)
        {
            // ポイントの変更中の時は実行できない
            if (AppSettings.IsPointChanging == true)
            {
                // No sync is allowed while a point is being changed.
                e.CanExecute = false;
                return;
            }

            // The command is enabled only when shapeMng exists and syncMng reports an active sync.
            // syncMng is read only after the shapeMng check.
            if (shapeMng != null)
            {
                if (syncMng.IsSync == true)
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

        /// <summary>
        /// エディタ同期実行
        /// </summary>
        /// <param name="sender">発生元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ExecutedJRCSync(object sender, ExecutedRoutedEventArgs e)
        {
            // Asks the peer to write its data, clears the local project, waits for the write-end
            // event on a worker, then loads shapes from shared memory. It always signals read-end
            // when done and closes the window on any failure.
            try
            {
                // 描画モードにする
                UpdateEditShapeControl(EditMode.edit);

                // 書込み終了イベントオブジェクト作成＆リセット
                string eventName1 = string.Format(Properties.Resources.SyncWriteEndEventName, syncMng.SyncCode);
                // The event is created and then reset to non-signalled, so a signal left over from
                // an earlier round cannot satisfy the wait immediately.
                syncMng.CreateEventObject(eventName1);
                syncMng.ResetEventObject(eventName1);

                // Jrml書込要求送信
                bool isSent = syncMng.SendWriteRequest();
                // If the write request cannot be sent, syncMng's own error message is shown and
                // the window closes.
                if (isSent == false)
                {
                    string title = Properties.Resources.GeneralTitle;
                    string error = syncMng.SyncErrorMessage;
                    MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);

                    Close();
                    return;
                }

                // 図形、下敷、紙面情報のクリア
                ClearProject();

                // 読み込みモードを初期化
                shapeMng.ResetDataForSync();

                // 矩形選択レンダリングを初期化
                InitializeSelectRectangle();

                // Redraws the now-empty canvases before the blocking wait.
                UpdateViewAllCanvas();

                // 書込み終了待ちダイアログ表示
                m_writeEndDlg = new SyncWaitDlg();
                m_writeEndDlg.Owner = this;
                m_writeEndDlg.Title = Properties.Resources.SyncWriteWaitTitle;
                m_writeEndDlg.TextLabel.Content = Properties.Resources.SyncWriteWaitText;
                System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
                bw.DoWork += bw_DoWork_WriteEndWait;
                bw.RunWorkerCompleted += bw_RunWorkerCompleted_WriteEndWait;
                // The three flags are reset before the worker starts, because the worker reads and
                // writes them while this thread is blocked in ShowDialog.
                m_isWaitCanceled = false;
                m_isWaitEnd = false;
                m_isWaitSuccessed = false;
                // The worker waits up to WAIT_TIME for the write-end event.
                bw.RunWorkerAsync();
                // Blocks until bw_RunWorkerCompleted_WriteEndWait closes the dialog or the user
                // closes it first.
                m_writeEndDlg.ShowDialog();

                // 終了を待たずにダイアログを閉じた場合
                if (m_isWaitEnd == false)
                {
                    // The cancel flag is set before the event is signalled. The worker, woken by
                    // this signal, then sees the cancel and leaves m_isWaitEnd and
                    // m_isWaitSuccessed false.
                    m_isWaitCanceled = true;
                    syncMng.SetEventObject(eventName1);
                }
                // The completed handler checks for null here, so it will not close a dialog that
                // is already gone.
                m_writeEndDlg = null;

                // 書込み終了が成功した場合
                try
                {
                    // Shared memory is read only when the worker saw the event signalled within
                    // the wait time.
                    if (m_isWaitSuccessed == true)
                    {
                        // 書込み終了が正常に発信された時のみ共有メモリから読み込みを行う
                        readMemMemory();
                    }
                    else
                    {
                        // まだ、jrmlProducerの排他を解除していないので、読み込みモードだけを解除する。
                        if (m_isWaitEnd == true)
                        {
                            // A timeout or error that was not a cancel still sends a read request
                            // with the owner window handle. A cancel sends nothing.
                            syncMng.SendReadRequest(syncMng.OwnerWindowHandle);
                        }
                    }
                }
                catch (Exception excetion)
                {
                    // 続けて読み込みを行うと不正読み込みになるので、終了する
                    string title = Properties.Resources.GeneralTitle;
                    // readMemMemory wraps its errors in resource messages, and that message is
                    // shown before the window closes.
                    string error = excetion.Message;
                    MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);

                    Close();
                    return;
                }
                finally
                {
                    // 読込み終了イベントオブジェクト発行
                    string eventName2 = string.Format(Properties.Resources.SyncReadEndEventName, syncMng.SyncCode);
                    // The read-end event is signalled on every path out of the inner try,
                    // including the close-and-return path, so a peer waiting on it is released.
                    syncMng.SetEventObject(eventName2);
                }

                // 図形の端点状態をなしに更新
                shapeMng.UpdatePathStartEndTypeNoAll();

                // 編集あり解除
                shapeMng.IsEditedProj = false;

                // シーりング図形のポイント不整合あり解除
                shapeMng.IsMisMatchWithCPoints = false;

                // 下敷き画像表示
                if (ProjectMng.BkImagePath != null)
                {
                    // Reloads the background image named in the project data that was just read;
                    // only a null path skips it.
                    LoadBkImage(ProjectMng.BkImagePath);
                }

                // 図形を最上位に移動
                foreach (JgShape shape in shapeMng.JgShapeList)
                {
                    // For each shape, its main, start, end and arc paths are moved to the top of
                    // their groups after the background image has been loaded.
                    canvasMng.PathToTopInGroup(shape.PathMain);
                    canvasMng.PathToTopInGroup(shape.PathStartPoint);
                    canvasMng.PathToTopInGroup(shape.PathEndPoint);
                    canvasMng.PathToTopInGroup(shape.PathArcPoint);
                }

                // 表示更新
                UpdateViewAllCanvas();
            }
            catch (Exception)
            {
                // エラー表示
                string title = Properties.Resources.GeneralTitle;
                // This text is the fallback; the peer's error code replaces it when one is
                // available.
                string error = Properties.Resources.ErrorSyncFromReader;

                try
                {
                    // Asks the peer for its last error.
                    uint errorCode = syncMng.SendGetLastErrorRequest();

                    // 0 means no code, so the fallback text is kept.
                    if (errorCode != 0)
                    {
                        // The code is shown as eight hex digits; for example, 26 becomes
                        // "0000001A".
                        error = string.Format(Properties.Resources.ErrorSyncFromWriter, errorCode.ToString("X8", ParseInfo.Culture));
                    }
                }
                catch (Exception)
                {
                }

                // Any failure of the error request itself is ignored, and the message box is shown
                // anyway.
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);

                // 続けて読み込みを行うと不正読み込みになるので、終了する
                Close();
            }
        }

        /// <summary>
        /// 書込み終了待ち
        /// </summary>
        /// <param name="sender">アクセス元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void bw_DoWork_WriteEndWait(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // 書込み終了イベントオブジェクト
            string eventName = string.Format(Properties.Resources.SyncWriteEndEventName, syncMng.SyncCode);

            // シグナル状態になるまで待機
            int event_ret = syncMng.WaitForEventObject(eventName, WAIT_TIME);

            // キャンセルされなかった場合
            if (m_isWaitCanceled == false)
            {
                // Runs on a worker thread. The flags are touched only when the UI thread has not
                // cancelled, so a cancelled wait leaves m_isWaitEnd false.
                m_isWaitEnd = true;

                // 正常にシグナル状態になった場合
                if (event_ret == 0)
                {
                    // A return of 0 from WaitForEventObject is treated as the event having been
                    // signalled.
                    m_isWaitSuccessed = true;
                }
                else
                {
                    // Any other return, such as a timeout, shows an error from this worker thread
                    // and records a write error.
                    string title = Properties.Resources.GeneralTitle;
                    string error = Properties.Resources.ErrorJRCSync;
                    MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);

                    // The flags are combined into a single error value for the GetLastError
                    // message.
                    syncMng.LastError = (SyncMng.VELNEDEXErrorCode.UnknownError | SyncMng.VELNEDEXErrorCode.SyncWriteError);
                }
            }
        }

        /// <summary>
        /// 書込み終了待ち終了
        /// </summary>
        /// <param name="sender">アクセス元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void bw_RunWorkerCompleted_WriteEndWait(object sender,
            System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs on the thread that called RunWorkerAsync. e.Error holds any exception thrown by
            // bw_DoWork_WriteEndWait.
            if (e.Error != null)
            {
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorJRCSync;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);

                // The exception message is also written to the console.
                Console.WriteLine($"Error by WriteEnd Wait.{e.Error.Message}");

                // Records the same combined error value as a failed wait.
                syncMng.LastError = (SyncMng.VELNEDEXErrorCode.UnknownError | SyncMng.VELNEDEXErrorCode.SyncWriteError);
            }

            // 終了待ちダイアログ閉じる
            if (m_writeEndDlg != null)
            {
                // Closing the dialog returns control from ShowDialog in ExecutedJRCSync.
                m_writeEndDlg.Close();
            }
        }

        /// <summary>
        /// 共有メモリへ書き込み
        /// </summary>
        private void syncWriteProcess()
        {
            // Called by syncMng through the SyncWriteProcess callback. Shows a modal wait while a
            // worker writes the shapes to shared memory and waits for the peer's read-end event.
            try
            {
                // 読み込み終了待ちダイアログ表示
                m_readEndDlg = new SyncWaitDlg();

                // The dialog is owned by this window and shows the read-wait title and text.
                m_readEndDlg.Owner = this;
                m_readEndDlg.Title = Properties.Resources.SyncReadWaitTitle;
                m_readEndDlg.TextLabel.Content = Properties.Resources.SyncReadWaitText;
                System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

                bw.DoWork += bw_DoWork_WriteProcess;
                bw.RunWorkerCompleted += bw_RunWorkerCompleted_WriteProcess;
                m_isWaitCanceled = false;
                m_isWaitEnd = false;
                // These are the same flags the editor sync uses; they are reset before the worker
                // starts.
                m_isWaitSuccessed = false;
                bw.RunWorkerAsync();
                // Blocks until bw_RunWorkerCompleted_WriteProcess closes the dialog.
                m_readEndDlg.ShowDialog();
            }
            finally
            {
                // syncMng's mutex is released after the dialog closes, even when the setup above
                // throws.
                syncMng.ReleaseMutex();
            }
        }

        /// <summary>
        /// 共有メモリ書込み＆読み込み終了待ち
        /// </summary>
        /// <param name="sender">アクセス元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void bw_DoWork_WriteProcess(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The read-end event name is built before the try, because the wait after the finally
            // block needs it.
            string eventName2 = string.Format(Properties.Resources.SyncReadEndEventName, syncMng.SyncCode);

            try
            {
                // シリアライズ
                JrmlParser parser = new JrmlParser();
                // The shape list, the name list and shapeMng are serialized into one JRML string.
                string jrml = parser.WriteJrmlDataToString(shapeMng.JgShapeList, shapeMng.NameList, shapeMng);

                // UTF-16文字列なので大きさを取得
                long byte_size = Encoding.Unicode.GetByteCount(jrml);
                // The mapping is sized in UTF-16 bytes, 2 per char, so "AB" needs 4 bytes. The map
                // name carries the sync code.
                string memoryName = string.Format(Properties.Resources.SyncMemMapName, syncMng.SyncCode);
                // The mapping is created before anything is written to it.
                bool bRet = syncMng.CreateMemMemory(memoryName, byte_size);
                if (bRet == true)
                {
                    // 文字列を共有メモリに書き込む
                    bool isWrote = syncMng.WriteMemMemory(jrml);

                    // On a write failure m_isWaitEnd is set and the read-end wait is skipped.
                    // m_isWaitSuccessed stays false, so the project stays marked edited.
                    if (isWrote == false)
                    {
                        // Records a write error.
                        m_isWaitEnd = true;
                        syncMng.LastError = (SyncMng.VELNEDEXErrorCode.UnknownError | SyncMng.VELNEDEXErrorCode.SyncWriteError);
                        return;
                    }
                }
                else
                {
                    // A failed mapping creation is handled the same way as a failed write.
                    m_isWaitEnd = true;
                    syncMng.LastError = (SyncMng.VELNEDEXErrorCode.UnknownError | SyncMng.VELNEDEXErrorCode.SyncWriteError);
                    return;
                }
            }
            finally
            {
                // The write-end event is signalled in the finally block, so whoever waits on it is
                // released even when serialization or writing failed.
                string eventName1 = string.Format(Properties.Resources.SyncWriteEndEventName, syncMng.SyncCode);
                // The event is signalled immediately on completion.
                syncMng.SetEventObject(eventName1);
            }

            // シグナル状態になるまで待機
            int event_ret = syncMng.WaitForEventObject(eventName2, WAIT_TIME);

            // キャンセルされなかった場合
            if (m_isWaitCanceled == false)
            {
                // As in the write-end wait, the flags change only when no cancel was recorded.
                m_isWaitEnd = true;

                // 正常にシグナル状態になった場合
                if (event_ret == 0)
                {
                    // A return of 0 means the peer signalled read-end within WAIT_TIME.
                    m_isWaitSuccessed = true;
                }

                // 異常にシグナル状態になった場合
                else
                {
                    // Any other result shows the sync error from this worker thread.
                    string title = Properties.Resources.GeneralTitle;
                    string error = Properties.Resources.ErrorJRCSync;
                    MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);

                    // Records the combined write error.
                    syncMng.LastError = (SyncMng.VELNEDEXErrorCode.UnknownError | SyncMng.VELNEDEXErrorCode.SyncWriteError);
                }
            }
        }

        /// <summary>
        /// 書込み処理終了
        /// </summary>
        /// <param name="sender">アクセス元のオブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void bw_RunWorkerCompleted_WriteProcess(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The shared mapping is released first, on every outcome.
            syncMng.ReleaseMemMemory();

            // e.Error holds an exception thrown by bw_DoWork_WriteProcess.
            if (e.Error != null)
            {
                string title = Properties.Resources.GeneralTitle;
                string error = Properties.Resources.ErrorJRCSync;
                MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);

                // The exception message is also logged to the console.
                Console.WriteLine($"Error by WriteProcess.{e.Error.Message}");
            }

            // 終了待ちダイアログ閉じる
            if (m_readEndDlg != null)
            {
                // Closing the dialog lets ShowDialog in syncWriteProcess return, and its finally
                // block then releases the mutex.
                m_readEndDlg.Close();
            }

            // When the editor has read the data, it holds the same data as this window, so the
            // project is no longer marked as edited.
            if (m_isWaitSuccessed == true)
            {
                shapeMng.IsEditedProj = false;
            }

            // ウィンドウ終了処理中の場合
            if (isWindowClosing == true)
            {
                // ウィンドウを終了する
                Close();
            }
        }

        /// <summary>
        /// 共有メモリ読み込み
        /// </summary>
        private void readMemMemory()
        {
            // Reads the JRML text from the named mapping, clears the project, parses the text into
            // the main layer and adjusts page bounds for the axis. Each stage records a write
            // error and rethrows with a resource message, and the mapping is released in every
            // case.
            string memoryName = string.Format(Properties.Resources.SyncMemMapName, syncMng.SyncCode);

            try
            {
                // 共有メモリから文字列を取得
                string jrml = string.Empty;
                try
                {
                    // A read failure leaves the project untouched, because ClearProject runs only
                    // after this succeeds.
                    jrml = syncMng.ReadMemMemory(memoryName);
                }
                catch (Exception ex)
                {
                    // Records a write error before the exception is rethrown.
                    syncMng.LastError = (SyncMng.VELNEDEXErrorCode.UnknownError | SyncMng.VELNEDEXErrorCode.SyncWriteError);
                    Console.WriteLine($"Error by ReadMemMemory.{ex.Message}");

                    // The original exception is kept as the inner exception, and the resource text
                    // becomes the message that ExecutedJRCSync shows.
                    throw new Exception(Properties.Resources.ErrorSyncMemMemory, ex);
                }

                // 図形、下敷、紙面情報のクリア
                ClearProject();

                // jrmlを解析
                JrmlParser parser = new JrmlParser();
                try
                {
                    // Parsing fills shapeMng and ProjectMng from the text, placing the shapes on
                    // the main layer.
                    parser.ReadJrmlDataFromString(jrml, shapeMng, LayerType.main);

                    // With a vertical axis, the parsed page minimum and maximum X/Y pairs are
                    // exchanged. For example, a parsed PageMinPosX of 0 and PageMinPosY of -100
                    // become -100 and 0.
                    if (ProjectMng.IsAxisHorizontalX == false)
                    {
                        // X軸Y軸の値を交換する
                        double temp = ProjectMng.PageMinPosX;
                        ProjectMng.PageMinPosX = ProjectMng.PageMinPosY;
                        ProjectMng.PageMinPosY = temp;

                        temp = ProjectMng.PageMaxPosX;
                        ProjectMng.PageMaxPosX = ProjectMng.PageMaxPosY;
                        ProjectMng.PageMaxPosY = temp;
                    }

                    // ポイントタイプ生成
                    SyncMakePointType();

                    // グリッド間隔をスナップで使用できる状態にする
                    SyncGridIntervalSnap();
                }
                catch (Exception ex)
                {
                    // Any failure in parsing or in the follow-up steps records a write error.
                    syncMng.LastError = (SyncMng.VELNEDEXErrorCode.UnknownError | SyncMng.VELNEDEXErrorCode.SyncWriteError);
                    Console.WriteLine($"Error by AnalyzeJrml.{ex.Message}");

                    // Wrapped with the analyze-data message so the caller can show it.
                    throw new Exception(Properties.Resources.ErrorSyncAnalyzeData, ex);
                }
            }
            finally
            {
                // The mapping is released whether reading or parsing succeeded or threw.
                syncMng.ReleaseMemMemory();
            }
        }

    }
}
