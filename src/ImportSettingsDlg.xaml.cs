/*
 * Dialog that picks a DXF or Gerber file and turns its drawing extents into a suggested placement
 * offset. The caller calls SetImportType before showing the window. A true result comes from two
 * paths. A confirmed clear sets ExReturnCodeIsDelete. A confirmed import fills OffsetX and OffsetY
 * and, for Gerber, TempPath. On OK, a Gerber file is first converted to a temporary file by an
 * external program. The drawing area is then measured and an origin corner is chosen from the
 * mirror, swap and unit options. The nested offset dialog proposes the page minimum minus that
 * corner.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using fenvovo.Properties;
using System.Reflection;
using System.Diagnostics;

namespace fenvovo
{
    /// <summary>
    /// ImportSettingsDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportSettingsDlg : Window
    {
        /// <summary>
        /// Set only by a confirmed clear in btClear_Click and never by an import, so it separates
        /// the two ways this dialog can close with a true result.
        /// </summary>
        private bool exReturnCodeIsDelete = false;
        public bool ExReturnCodeIsDelete
        {
            get { return exReturnCodeIsDelete; }
        }

        #region インポートオフセット
        /// <summary>
        /// Offsets confirmed in the nested offset dialog; they stay at zero unless OK completes or
        /// a caller uses the public setters.
        /// </summary>
        private double _offsetX = 0;
        private double _offsetY = 0;
        /// <summary>
        /// Path of the converted Gerber file, assigned only on the Gerber path. It is deleted here
        /// only when the offset dialog is cancelled; after a successful import the file is left at
        /// this path for the caller.
        /// </summary>
        private string _tempPath = String.Empty;
        public ImportSettingsDlg()
        {
            InitializeComponent();
        }
        //--- プロパティ
        public double OffsetX { get { return _offsetX; } set { _offsetX = value; } }
        public double OffsetY { get { return _offsetY; } set { _offsetY = value; } }
        public string TempPath { get { return _tempPath; } }
        /// <summary>
        /// Selects between the Gerber and DXF paths in both the browse handler and the OK handler;
        /// false means DXF.
        /// </summary>
        private Boolean isGerber = false;

        /// <summary>
        /// Must be called before the user browses or presses OK, since both handlers read the flag
        /// at that moment.
        /// </summary>
        public void SetImportType(Boolean isGerber)
        {
            this.isGerber = isGerber;
        }
        //=== イベント・ハンドラ ======================================================
        /// <summary>
        /// ＯＫボタンクリックイベント。
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // A missing file is rejected before any measuring, and the dialog stays open so
                // another path can be entered.
                if (File.Exists(tbFilePath.Text) == false)
                {
                    string caption = Properties.Resources.GeneralTitle;
                    string message = Properties.Resources.ErrorFilePathExists;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                //描画データのサイズを計算する
                this.CaptureMouse();
                this.Cursor = Cursors.Wait;
                // Empty default; each branch below replaces it with the measured drawing area.
                Rect objArea = new Rect(0, 0, 0, 0);
                if (isGerber)
                {
                    // The converter is expected in a ruby\bin folder beside the entry assembly and
                    // runs with that folder as its working directory.
                    Assembly thisAssm = Assembly.GetEntryAssembly();
                    string asmPath = thisAssm.Location;
                    asmPath = Path.GetDirectoryName(asmPath);
                    string converterPath = Path.Combine(asmPath, @"ruby\bin");
                    // GetTempFileName creates an empty file with a unique name. The converter
                    // writes its output there, and the same path is later exposed as TempPath.
                    string jcsName = Path.GetTempFileName();
                    string args = String.Format(" \"{0}\" \"{1}\" -x93 -y93", tbFilePath.Text, jcsName);
                    ProcessStartInfo info = new ProcessStartInfo();
                    info.WorkingDirectory = converterPath;
                    info.FileName = Path.Combine(converterPath, "ConvertGbrToJcs.exe");
                    info.Arguments = args;
                    Process p = Process.Start(info);
                    // Blocks until the converter exits so the area is read from a finished file;
                    // the window does not respond meanwhile.
                    p.WaitForExit();
                    _tempPath = jcsName;
                    objArea = JcsReader.GetObjectArea(jcsName);
                }
                else
                {
                    // DXF files are measured directly, with no temporary file.
                    objArea = DxfReader.GetDxfOffset(tbFilePath.Text);
                }

                //↓Offsetの計算
                bool bolRevX = false;
                if (cbRevHorizontal.IsChecked == true)
                {
                    bolRevX = true;
                }
                bool bolRevY = false;
                if (cbRevVertical.IsChecked == true)
                {
                    bolRevY = true;
                }
                bool bolInch = false;
                if (rbInch.IsChecked == true)
                {
                    bolInch = true;
                }
                bool bolReverseXY = false;
                if (cb_ExchangeXY.IsChecked == true)
                {
                    bolReverseXY = true;
                }

                double inputX = 0;
                double inputY = 0;

                // Each branch picks the drawing corner that becomes the origin after mirroring and
                // swapping. A mirrored axis uses the negated far edge, since after the flip that
                // edge is the smallest coordinate. As in PointConverter, the horizontal flag
                // negates y and the vertical flag x. Example: horizontal X, Left=10, Right=50 with
                // the vertical flip gives inputX=-50.
                if (ProjectMng.IsAxisHorizontalX == true)
                {
                    if (bolReverseXY == false)
                    {
                        if (bolRevX == false)
                        {
                            if (bolRevY == false)
                            {
                                inputX = objArea.Left;
                                inputY = objArea.Top;
                            }
                            else
                            {
                                inputX = -objArea.Right;
                                inputY = objArea.Top;
                            }
                        }
                        else
                        {
                            if (bolRevY == false)
                            {
                                inputX = objArea.Left;
                                inputY = -objArea.Bottom;
                            }
                            else
                            {
                                inputX = -objArea.Right;
                                inputY = -objArea.Bottom;
                            }
                        }
                    }
                    else
                    {
                        // With the swap, x is taken from the vertical extent and y from the
                        // horizontal one. The vertical flip then negates x through Bottom, and the
                        // horizontal flip negates y through Right.
                        if (bolRevX == false)
                        {
                            if (bolRevY == false)
                            {
                                inputX = objArea.Top;
                                inputY = objArea.Left;
                            }
                            else
                            {
                                inputX = -objArea.Bottom;
                                inputY = objArea.Left;
                            }
                        }
                        else
                        {
                            if (bolRevY == false)
                            {
                                inputX = objArea.Top;
                                inputY = -objArea.Right;
                            }
                            else
                            {
                                inputX = -objArea.Bottom;
                                inputY = -objArea.Right;
                            }
                        }
                    }
                }
                else
                {
                    // With the vertical axis, each flag mirrors its own axis: the vertical flip
                    // negates y through Bottom and the horizontal flip negates x through Right.
                    // Example: Left=10, Top=5, Right=50, Bottom=30 with only the horizontal flip
                    // gives inputX=-50, inputY=5.
                    if (bolReverseXY == false)
                    {
                        if (bolRevX == false)
                        {
                            if (bolRevY == false)
                            {
                                inputY = objArea.Top;
                                inputX = objArea.Left;
                            }
                            else
                            {
                                inputY = -objArea.Bottom;
                                inputX = objArea.Left;
                            }
                        }
                        else
                        {
                            if (bolRevY == false)
                            {
                                inputY = objArea.Top;
                                inputX = -objArea.Right;
                            }
                            else
                            {
                                inputY = -objArea.Bottom;
                                inputX = -objArea.Right;
                            }
                        }
                    }
                    else
                    {
                        // With the swap on the vertical axis, x comes from Top or Bottom and y
                        // from Left or Right. The horizontal flip negates x through Bottom and the
                        // vertical flip negates y through Right.
                        if (bolRevX == false)
                        {
                            if (bolRevY == false)
                            {
                                inputY = objArea.Left;
                                inputX = objArea.Top;
                            }
                            else
                            {
                                inputY = -objArea.Right;
                                inputX = objArea.Top;
                            }
                        }
                        else
                        {
                            if (bolRevY == false)
                            {
                                inputY = objArea.Left;
                                inputX = -objArea.Bottom;
                            }
                            else
                            {
                                inputY = -objArea.Right;
                                inputX = -objArea.Bottom;
                            }
                        }
                    }
                }
                // Inch drawings are scaled at 25.4 millimetres per inch after the corner is
                // chosen, so the sign set by mirroring is kept; for example inputX=-2 becomes
                // -50.8.
                if (bolInch == true)
                {
                    inputX = inputX * 25.4;
                    inputY = inputY * 25.4;
                }
                //↑Offsetの計算


                ImportOffsetDlg dlg = new ImportOffsetDlg();
                dlg.Owner = this;

                double minPosX = ProjectMng.PageMinPosX;
                double minPosY = ProjectMng.PageMinPosY;
                // The page minimum is swapped into the other axis order when the axis is not
                // horizontal X, before it is combined with the corner.
                if (ProjectMng.IsAxisHorizontalX == false)
                {
                    double tmp = minPosX;
                    minPosX = minPosY;
                    minPosY = tmp;
                }

                // The suggestion moves the chosen corner onto the page minimum: minPosX=0 and
                // inputX=-50 give 50.000. F3 with ParseInfo.Culture fixes three decimals and the
                // decimal mark the user sees and edits.
                dlg.tbOffsetX.Text = (minPosX - inputX).ToString("F3", ParseInfo.Culture);
                dlg.tbOffsetY.Text = (minPosY - inputY).ToString("F3", ParseInfo.Culture);
 
                bool? dlgResult = dlg.ShowDialog();
                //キャンセルボタンが押された場合は処理を抜ける。
                if (dlgResult != true)
                {
                    // Cancelling the offset dialog returns without setting DialogResult, so this
                    // window stays open. The Gerber temporary file is deleted first, and a later
                    // OK runs the converter again into a new file.
                    if ((isGerber == true) && File.Exists(_tempPath))
                    {
                        //一時作成ファイルを削除する
                        File.Delete(_tempPath);
                    }
                    return;
                }

                //ダイアログの結果を取得する。
                _offsetX = JgUtility.ParseStrToDouble(dlg.tbOffsetX.Text);
                _offsetY = JgUtility.ParseStrToDouble(dlg.tbOffsetY.Text);
                
                //OKボタンが押された場合はダイアログボックスを閉じる。
                DialogResult = true;
                Close();
            }
            catch
            {
                // Any exception in conversion, measuring or parsing lands here with one general
                // input message, and the dialog stays open for correction.
                string caption = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
                this.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// ＣＡＮＣＥＬボタンクリックイベント。
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            //キャンセルボタンが押された場合はダイアログボックスを閉じる。
            DialogResult = false;
            // A false result leaves OffsetX, OffsetY and ExReturnCodeIsDelete at their current
            // values.
            Close();
        }
        #endregion

        //=== 汎用処理 ================================================================
        /// <summary>
        /// TextBox入力のキー制限を行う。
        /// </summary>
        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            //数値入力のみ許可。
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemMinus || e.Key == Key.Subtract ||
                e.Key == Key.Delete || e.Key == Key.Back || e.Key == Key.Tab ||
                false)
            {
                // Only the listed keys pass through to the text box: digits on both rows, the
                // decimal point, minus, Delete, Backspace and Tab. Marking any other key handled
                // drops it, which keeps typed input close to a signed decimal number.
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// TextBoxのフォーカスを得た時、文字列選択を行う。
        /// </summary>
        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            // The cast assumes this handler is attached only to TextBox controls; any other sender
            // would leave the variable null.
            TextBox sender_textbox = sender as TextBox;
            sender_textbox.SelectAll();
        }

        /// <summary>
        /// 参照ボタンクリックイベント。
        /// </summary>
        private void btBrowse_Click(object sender, RoutedEventArgs e)
        {        
            //ファイル選択ダイアログを作成する。
            OpenFileDialog dlg = new OpenFileDialog();
            if (isGerber)
            {
                // Title and filter come from resources chosen by SetImportType, so the browse
                // dialog offers only the expected format.
                dlg.Title = Properties.Resources.OpenDlgGerberImportTitle;
                dlg.Filter = Properties.Resources.FilterGerberFile;
            }
            else
            {
                dlg.Title = Properties.Resources.OpenDlgDxfImportTitle;
                dlg.Filter = Properties.Resources.FilterDxfFile;
            }
            //--- ファイル選択ダイアログを表示し,OKが押されたらファイル名を返す。
            bool? result = dlg.ShowDialog();
            // Only a confirmed selection replaces the path; cancelling keeps whatever the text box
            // already held.
            if (result == true)
            {
                tbFilePath.Text = dlg.FileName;
            }
        }

        private void btClear_Click(object sender, RoutedEventArgs e)
        {
            //----------------------------------------------------------------------------
            // 確認メッセージ
            //----------------------------------------------------------------------------
            string caption = Properties.Resources.GeneralTitle;
            string message = Properties.Resources.ConfirmClearImportData;
            MessageBoxResult result = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            // Any answer other than No is treated as Yes. The flag is set and the window closes
            // with a true result, and no file is read or converted.
            switch (result)
            {
                case MessageBoxResult.No:
                    break;
                case MessageBoxResult.Yes:
                default:
                    exReturnCodeIsDelete = true;
                    DialogResult = true;
                    Close();
                    break;
            }
        }
    }
}
