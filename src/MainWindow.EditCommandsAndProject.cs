/*
 * Connects the window's paste, delete, undo, redo and select-all routed commands to shapeMng, and
 * runs the project lifecycle: clearing, creating, opening, saving, loading the background image
 * and importing files. The paste, delete, undo and redo Executed handlers change shapes through
 * shapeMng, redraw with UpdateRenderBitmap and set IsEditedProj, so SaveProjectWithEditedCheck can
 * prompt later. Every CanExecute handler refuses while AppSettings.IsPointChanging is set. The
 * paste, delete, undo and redo handlers also put the shared effect on, or take it off, a toolbar
 * button and a menu item. Opening a project clears all state, reads the data and background image,
 * then resets the edited flags last. The background image bytes live in memStreamData, which
 * ResetBkImage disposes.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace fenvovo
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region CommandProcess

        /// <summary>
        /// The edited flag is set only when both the paste and the redraw finish without throwing.
        /// Any exception becomes an error message box, so the command never propagates a failure to
        /// WPF.
        /// </summary>
        private void ExecutedPaste(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                shapeMng.PasteShapes();
                UpdateRenderBitmap();
                shapeMng.IsEditedProj = true;
            }
            catch (Exception)
            {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorPaste;
                System.Windows.MessageBox.Show(
                    message,
                    title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error
                );
            }
        }

        /// <summary>
        /// Paste is enabled only when the manager holds paste data and no point change is in
        /// progress. When shapeMng is null, nothing is assigned, so CanExecute keeps its default of
        /// false and the button effects stay as they were.
        /// </summary>
        private void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                // This check comes first and returns early, so paste stays disabled during a point
                // change whatever paste data exists.
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                    // The shared effect is applied to both the toolbar button and the menu item
                    // while the command is disabled. Assigning null removes it again in the
                    // enabled branch.
                    btPaste.Effect = effect;
                    mnuPaste.Effect = effect;
                    return;
                }
                if (shapeMng.HasPasteData())
                {
                    e.CanExecute = true;
                    btPaste.Effect = null;
                    mnuPaste.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    btPaste.Effect = effect;
                    mnuPaste.Effect = effect;
                }
            }
        }

        /// <summary>
        /// Deletes the current selection, redraws and marks the project edited. A failure shows the
        /// ErrorDelete message instead of propagating.
        /// </summary>
        private void ExecutedDelete(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                shapeMng.DeleteSelectShapes();
                UpdateRenderBitmap();
                shapeMng.IsEditedProj = true;
            }
            catch (Exception)
            {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorDelete;
                System.Windows.MessageBox.Show(
                    message,
                    title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error
                );
            }
        }


        /// <summary>
        /// Delete is enabled only when a selected item exists on the active layer, so a selection
        /// that lies only on other layers keeps it disabled.
        /// </summary>
        private void CanExecuteDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                    btDelete.Effect = effect;
                    mnuDelete.Effect = effect;
                    return;
                }
                if (shapeMng.IsExistsSelectedItemOnActiveLayer())
                {
                    e.CanExecute = true;
                    btDelete.Effect = null;
                    mnuDelete.Effect = null;
                }
                else
                {
                    e.CanExecute = false;
                    btDelete.Effect = effect;
                    mnuDelete.Effect = effect;
                }
            }
        }


        /// <summary>
        /// Undo also marks the project edited, because reverting a step changes the document
        /// relative to what was last saved. MessageBoxImage.Hand has the same value as Error, so
        /// the icon matches the paste and delete failures.
        /// </summary>
        private void ExecutedUndo(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                shapeMng.UndoOperation();
                UpdateRenderBitmap();
                shapeMng.IsEditedProj = true;
            }
            catch (Exception)
            {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorUndo;
                System.Windows.MessageBox.Show(
                    message,
                    title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand
                );
            }
        }


        /// <summary>
        /// The CanUndo local gathers the decision, so a null shapeMng falls through to the disabled
        /// branch and updates the effects. Paste and delete leave everything untouched in that
        /// case.
        /// </summary>
        private void CanExecuteUndo(object sender, CanExecuteRoutedEventArgs e)
        {
            bool CanUndo = false;
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                    btUndo.Effect = effect;
                    mnuUndo.Effect = effect;
                    return;
                }
                // Undo is refused in order edit mode even when history exists. Example: in
                // EditMode.order with undoable steps, CanUndo stays false and the button gets the
                // effect.
                if ((AppSettings.ActiveEditMode != EditMode.order) && shapeMng.CanUndoOperation())
                {
                    CanUndo = true;
                }
            }
            if (CanUndo)
            {
                e.CanExecute = true;
                btUndo.Effect = null;
                mnuUndo.Effect = null;
            }
            else
            {
                e.CanExecute = false;
                btUndo.Effect = effect;
                mnuUndo.Effect = effect;
            }
        }


        /// <summary>
        /// Same pattern as ExecutedUndo, but steps forward through the manager's history.
        /// </summary>
        private void ExecutedRedo(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                shapeMng.RedoOperation();
                UpdateRenderBitmap();
                shapeMng.IsEditedProj = true;
            }
            catch (Exception)
            {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorRedo;
                System.Windows.MessageBox.Show(
                    message,
                    title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand
                );
            }
        }


        /// <summary>
        /// Mirrors CanExecuteUndo: redo is disabled while a point changes, in order mode, when no
        /// redo step exists, or when shapeMng is null.
        /// </summary>
        private void CanExecuteRedo(object sender, CanExecuteRoutedEventArgs e)
        {
            bool CanRedo = false;
            if (shapeMng != null)
            {
                if (AppSettings.IsPointChanging)
                {
                    e.CanExecute = false;
                    btRedo.Effect = effect;
                    mnuRedo.Effect = effect;
                    return;
                }
                if ((AppSettings.ActiveEditMode != EditMode.order) && shapeMng.CanRedoOperation())
                {
                    CanRedo = true;
                }
            }
            if (CanRedo)
            {
                e.CanExecute = true;
                btRedo.Effect = null;
                mnuRedo.Effect = null;
            }
            else
            {
                e.CanExecute = false;
                btRedo.Effect = effect;
                mnuRedo.Effect = effect;
            }
        }

        /// <summary>
        /// Calls SetSelectAllShapes with false and LayerType.none before the true call for
        /// AppSettings.ActiveLayer. UpdateSelectionState then runs before the redraw. Selection
        /// alone does not set IsEditedProj, so it never triggers the unsaved-data prompt.
        /// </summary>
        private void ExecutedSelectAll(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                shapeMng.SetSelectAllShapes(false, LayerType.none);
                shapeMng.SetSelectAllShapes(true, AppSettings.ActiveLayer);
                shapeMng.UpdateSelectionState();
                UpdateRenderBitmap();
            }
            catch (Exception)
            {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorSelectAll;
                System.Windows.MessageBox.Show(
                    message,
                    title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand
                );
            }
        }

        /// <summary>
        /// Depends only on the point-changing state. Unlike the other edit commands, it does not
        /// check shapeMng for null and touches no button or menu effects.
        /// </summary>
        private void CanExecuteSelectAll(object sender, CanExecuteRoutedEventArgs e)
        {
            if (AppSettings.IsPointChanging)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        #endregion

        /// <summary>
        /// Resets shapes, background image, project data, both flags and the undo history. A
        /// cleared project therefore counts as having no unsaved changes, and undo cannot reach
        /// back into the previous project.
        /// </summary>
        private void ClearProject()
        {
            shapeMng.ResetAllData();
            ResetBkImage();
            ProjectMng.ResetProjectData();
            shapeMng.IsEditedProj = false;
            shapeMng.IsMisMatchWithCPoints = false;
            shapeMng.ClearUndoList();
            InitializeSelectRectangle();
        }

        /// <summary>
        /// Starts an empty project, restores the plain window title without a file name and redraws
        /// every canvas.
        /// </summary>
        private void CreateProject()
        {
            ClearProject();
            this.Title = Properties.Resources.WindowTitle;
            UpdateViewAllCanvas();
        }

        /// <summary>
        /// When the path does not exist, the method shows a warning and returns before
        /// ClearProject, so the current project stays loaded. The mouse capture and wait cursor
        /// cover the loading steps. The finally block restores the arrow cursor and releases
        /// capture even when loading throws, and the exception is rethrown to the caller.
        /// </summary>
        private void OpenProject(string path)
        {
            try
            {
                if (File.Exists(path) == false)
                {
                    string title = Properties.Resources.GeneralTitle;
                    string message = Properties.Resources.ErrorFilePathExists;
                    System.Windows.MessageBox.Show(
                        message,
                        title,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Exclamation
                    );
                    return;
                }
                // Clearing runs before reading, so the loaded data starts from an empty manager,
                // background and undo history.
                ClearProject();
                this.CaptureMouse();
                this.Cursor = Cursors.Wait;
                ProjectMng.OpenProjectData(path, shapeMng);
                // These sync calls run after OpenProjectData so they pick up the values it just
                // loaded.
                SyncMakePointType();
                SyncGridIntervalSnap();
                // A background image is loaded only when the project recorded a path. LoadBkImage
                // writes that same path back into ProjectMng.BkImagePath.
                if (ProjectMng.BkImagePath != null)
                {
                    LoadBkImage(ProjectMng.BkImagePath);
                }
                // The flags are reset after every loading step, so the freshly opened project
                // starts as unedited.
                shapeMng.IsEditedProj = false;
                shapeMng.IsMisMatchWithCPoints = false;
                // The window title embeds the opened path, formatted with ParseInfo.Culture.
                this.Title = string.Format(ParseInfo.Culture, Properties.Resources.WindowTitleWithFile, path);
                UpdateViewAllCanvas();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                this.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Saves by passing null instead of a file name, unlike SaveAsProject. If SaveProjectData
        /// throws, the exception reaches the caller and both flags stay as they were.
        /// </summary>
        private void SaveProject()
        {
            ProjectMng.SaveProjectData(null, shapeMng);
            shapeMng.IsEditedProj = false;
            shapeMng.IsMisMatchWithCPoints = false;
        }

        /// <summary>
        /// Returns true only when the user confirms the WinForms save dialog and the save
        /// completes. If the dialog is cancelled, it returns false and changes nothing.
        /// </summary>
        private bool SaveAsProject()
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            //ダイアログのタイトル名を指定する
            dialog.Title = Properties.Resources.OpenDlgSaveProjTitle;
            //ファイルのフィルタを指定する
            dialog.Filter = Properties.Resources.FilterProject;
            //ファイル選択ダイアログを表示する
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ProjectMng.SaveProjectData(dialog.FileName, shapeMng);
                shapeMng.IsEditedProj = false;
                shapeMng.IsMisMatchWithCPoints = false;
                this.Title = string.Format(ParseInfo.Culture, Properties.Resources.WindowTitleWithFile, dialog.FileName);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the caller may go on and discard or replace the project: nothing was
        /// edited, the user chose No, or the user chose Yes and save-as completed. Cancel, or
        /// cancelling the save dialog, returns false. Yes always goes through SaveAsProject, even
        /// when the project already has a file.
        /// </summary>
        private bool SaveProjectWithEditedCheck()
        {
            if (shapeMng.IsEditedProj)
            {
                string title = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ConfirmExistsUnsavedData;
                MessageBoxResult result = System.Windows.MessageBox.Show(
                    message,
                    title,
                    System.Windows.MessageBoxButton.YesNoCancel,
                    System.Windows.MessageBoxImage.Exclamation
                );
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        if (SaveAsProject() == false)
                        {
                            return false;
                        }
                        break;
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Disposes the held image stream, clears the image source and zeroes the recorded size.
        /// memStreamData keeps its reference after disposal until LoadBkImage assigns a new stream.
        /// </summary>
        private void ResetBkImage()
        {
            if (memStreamData != null)
            {
                memStreamData.Dispose();
            }
            bkImage.Source = null;

            imageOriginalWidth = imageOriginalHeight = 0;
        }

        /// <summary>
        /// Loads in two passes. A short-lived FileStream rejects empty files, then the whole file
        /// is read again into memStreamData, which stays open because the frame was created from
        /// it. Example: a 0-byte file shows ErrorImageNoData and returns, leaving bkImage and
        /// BkImagePath unchanged.
        /// </summary>
        private void LoadBkImage(string path)
        {
            //ファイルサイズが0ならば、エラーを表示してリターン
            using (Stream stream = File.OpenRead(path))
            {
                if (stream == null || stream.Length == 0)
                {
                    string title = Properties.Resources.GeneralTitle;
                    string message = Properties.Resources.ErrorImageNoData;
                    System.Windows.MessageBox.Show(
                        message,
                        title,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Hand
                    );
                    return;
                }
            }

            //UIスレッドにデータを渡すとき、Streamだと
            //FileStreamクラスの使用中オブジェクトに関するエラーが発生してアクセスできないので、
            //メモリに対応したStreamで渡す。
            memStreamData = new MemoryStream(System.IO.File.ReadAllBytes(path));
            // memStreamData is not disposed here; it is disposed by ResetBkImage when the image is
            // cleared.
            System.Windows.Media.Imaging.BitmapSource frame = System.Windows.Media.Imaging.BitmapFrame.Create(memStreamData);
            bkImage.Source = frame;

            // The width and height are read from the decoded source. ResetBkImage sets both back
            // to 0.
            imageOriginalWidth = bkImage.Source.Width;
            imageOriginalHeight = bkImage.Source.Height;

            // The path is stored only after decoding succeeds, so a file that throws during
            // decoding is never recorded in the project.
            ProjectMng.BkImagePath = path;
        }

        /// <summary>
        /// Reads the file through a JcsReader bound to shapeMng into the given layer. The project
        /// is then marked edited and the undo history is cleared, so undo cannot step back across
        /// the import. The wait cursor, mouse capture and rethrow work as in OpenProject.
        /// </summary>
        private void ImportJcsFile(string fileName, LayerType layer)
        {
            try
            {
                this.CaptureMouse();
                this.Cursor = Cursors.Wait;

                JcsReader reader = new JcsReader();
                reader.SetReadInfo(shapeMng);
                reader.ReadFromFile(fileName, layer);

                shapeMng.IsEditedProj = true;
                shapeMng.ClearUndoList();
                UpdateRenderBitmap();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                this.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Unchecks all four layer toggles, then checks the button and menu pair that matches
        /// AppSettings.ActiveLayer. Any other layer value leaves both pairs unchecked and switches
        /// the shape tool to edit mode. The manager then recomputes the editable shapes and the
        /// selection before the redraw.
        /// </summary>
        private void UpdateEditLayerControl()
        {
            btEnableMain.IsChecked = false;
            btEnableSupport.IsChecked = false;
            mnuEnableMain.IsChecked = false;
            mnuEnableSupport.IsChecked = false;

            if (AppSettings.ActiveLayer == LayerType.main)
            {
                btEnableMain.IsChecked = true;
                mnuEnableMain.IsChecked = true;
            }
            else if (AppSettings.ActiveLayer == LayerType.support)
            {
                btEnableSupport.IsChecked = true;
                mnuEnableSupport.IsChecked = true;
            }
            else
            {
                UpdateEditShapeControl(EditMode.edit);
            }
            shapeMng.UpdateEditEnableShapes();
            shapeMng.UpdateSelectionState();
            UpdateRenderBitmap();
        }

        /// <summary>
        /// Unchecks every tool button and menu item, checks the pair for the mode, then passes the
        /// mode to the manager. changePoints leaves everything unchecked but is still passed on.
        /// </summary>
        private void UpdateEditShapeControl(EditMode mode)
        {
            btArrow.IsChecked = false;
            btPoint.IsChecked = false;
            btLine.IsChecked = false;
            btEllipse.IsChecked = false;
            btEllipse2.IsChecked = false;
            btArc.IsChecked = false;
            btAutoArc.IsChecked = false;
            btToolOffset.IsChecked = false;
            btChangeToPassingPoint.IsChecked = false;
            btChangeToStopPoint.IsChecked = false;
            btOrder.IsChecked = false;
            mnuArrow.IsChecked = false;
            mnuPoint.IsChecked = false;
            mnuLine.IsChecked = false;
            mnuEllipse.IsChecked = false;
            mnuEllipse2.IsChecked = false;
            mnuArc.IsChecked = false;
            mnuAutoArc.IsChecked = false;
            mnuOrder.IsChecked = false;
            mnuToolOffset.IsChecked = false;
            mnuChangeToPassingPoint.IsChecked = false;
            mnuChangeToStopPoint.IsChecked = false;

            switch (mode)
            {
                case EditMode.point:
                    btPoint.IsChecked = true;
                    mnuPoint.IsChecked = true;
                    break;
                case EditMode.line:
                    btLine.IsChecked = true;
                    mnuLine.IsChecked = true;
                    break;
                case EditMode.ellipse:
                    btEllipse.IsChecked = true;
                    mnuEllipse.IsChecked = true;
                    break;
                case EditMode.ellipse2:
                    btEllipse2.IsChecked = true;
                    mnuEllipse2.IsChecked = true;
                    break;
                case EditMode.arc:
                    btArc.IsChecked = true;
                    mnuArc.IsChecked = true;
                    break;
                case EditMode.autoArc:
                    btAutoArc.IsChecked = true;
                    mnuAutoArc.IsChecked = true;
                    break;
                case EditMode.order:
                    btOrder.IsChecked = true;
                    mnuOrder.IsChecked = true;
                    break;
                case EditMode.edit:
                    btArrow.IsChecked = true;
                    mnuArrow.IsChecked = true;
                    break;
                case EditMode.tooloffset:
                    btToolOffset.IsChecked = true;
                    mnuToolOffset.IsChecked = true;
                    break;
                case EditMode.changeToPassingPoint:
                    btChangeToPassingPoint.IsChecked = true;
                    mnuChangeToPassingPoint.IsChecked = true;
                    break;
                case EditMode.changeToStopPoint:
                    btChangeToStopPoint.IsChecked = true;
                    mnuChangeToStopPoint.IsChecked = true;
                    break;
                case EditMode.changePoints:
                    break;
                // An unlisted mode falls back to edit: the arrow pair is checked and mode is
                // rewritten, so SetEditShapeMode only receives a mode named in this switch.
                default:
                    btArrow.IsChecked = true;
                    mnuArrow.IsChecked = true;
                    mode = EditMode.edit;
                    break;
            }
            shapeMng.SetEditShapeMode(mode);
        }

        /// <summary>
        /// The arrow keys nudge the selection by one unit. Any other key returns without a redraw,
        /// and an exception is only written to the console.
        /// </summary>
        private void ShapeMoveByKey(Key key)
        {
            try
            {
                double dx = 0;
                double dy = 0;
                switch (key)
                {
                    case System.Windows.Input.Key.Right:
                        dx = 1;
                        break;
                    case System.Windows.Input.Key.Left:
                        dx = -1;
                        break;
                    case System.Windows.Input.Key.Down:
                        dy = 1;
                        break;
                    case System.Windows.Input.Key.Up:
                        dy = -1;
                        break;
                    default:
                        return;
                }

                // The one-unit step is divided by the setting scale. Example: with a scale of 2,
                // Right gives dx = 0.5; with a scale of 4, Down gives dy = 0.25.
                dx = dx / JgScale.GetSettingScale();
                dy = dy / JgScale.GetSettingScale();

                // When the project needs horizontal or vertical reversal, the matching delta
                // changes sign. Example: Right with scale 2 and horizontal reversal moves by -0.5.
                if (ProjectMng.IsNeedReverseHorizontal)
                {
                    dx *= -1;
                }

                if (ProjectMng.IsNeedReverseVertical)
                {
                    dy *= -1;
                }

                // The project is marked edited only when MoveShapesRelative reports that a point
                // was actually moved. The redraw happens either way.
                bool isExistsEditedPoint = shapeMng.MoveShapesRelative(dx, dy);
                UpdateRenderBitmap();
                if (isExistsEditedPoint)
                {
                    shapeMng.IsEditedProj = true;
                }
            }
            catch (Exception)
            {
                System.Console.WriteLine("err ShapeMoveByKey");
            }
        }

    }
}
