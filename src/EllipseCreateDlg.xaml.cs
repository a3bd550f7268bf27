/*
 * Dialog that takes a radius from its text box and closes with DialogResult true only when the
 * text passes JgUtility.isRegalInputData and parses to a value from 0 to 1200 inclusive. Key
 * presses in the text box are limited to digits, minus, decimal point and editing keys, and
 * focusing a box selects its text. A rejected value shows a warning and leaves the dialog open for
 * correction.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// EllipseCreateDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class EllipseCreateDlg : System.Windows.Window
    {
        //構築
        public EllipseCreateDlg()
        {
            InitializeComponent();
        }

        //ボタン イベント
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (false == JgUtility.isRegalInputData(this.tbRadius.Text, true, false))
                {
                    string caption = Properties.Resources.GeneralTitle;
                    string messageBoxText = Properties.Resources.ErrorIllegalCharNumDot;
                    MessageBox.Show(messageBoxText, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return;
                }

                double r = JgUtility.ParseStrToDouble(this.tbRadius.Text);
                // Both bounds are accepted: 0 and 1200 pass, while -1 or 1200.5 is rejected.
                if (r < 0.0 || 1200.0 < r)
                {
                    string caption = Properties.Resources.GeneralTitle;
                    string messageBoxText = Properties.Resources.ErrorRadiusValue;
                    MessageBox.Show(messageBoxText, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return;
                }

                //エラー無しの場合
                DialogResult = true;
                // Reached only after both checks pass, so a caller that sees true can parse
                // tbRadius again without failing.
                this.Close();
            }
            catch
            {
                // An exception from validation or parsing ends up here; DialogResult is not set,
                // so the dialog stays open for another try.
                string caption = Properties.Resources.GeneralTitle;
                string messageBoxText = Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(messageBoxText, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // A caller using ShowDialog sees false and can discard the input.
            DialogResult = false;
            this.Close();
        }

        //TextBox イベント
        private void command_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Keys missing from this list, such as letters, arrows or space, are marked handled so
            // the text box never receives them; Return and Escape still pass through.
            if (
                (System.Windows.Input.Key.D0 <= e.Key && e.Key <= System.Windows.Input.Key.D9) ||
                (System.Windows.Input.Key.NumPad0 <= e.Key && e.Key <= System.Windows.Input.Key.NumPad9) ||
                e.Key == System.Windows.Input.Key.Decimal ||
                e.Key == System.Windows.Input.Key.OemPeriod ||
                e.Key == System.Windows.Input.Key.Subtract ||
                e.Key == System.Windows.Input.Key.OemMinus ||
                e.Key == System.Windows.Input.Key.Escape ||
                e.Key == System.Windows.Input.Key.Return ||
                e.Key == System.Windows.Input.Key.Delete ||
                e.Key == System.Windows.Input.Key.Back ||
                e.Key == System.Windows.Input.Key.Tab
                )
            {
                //キ-押下を処理しない
                e.Handled = false;
            }
            else
            {
                //キ-押下を処理する
                e.Handled = true;
            }
        }

        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Selecting everything on focus lets a new value replace the old one as soon as typing
            // starts.
            textBox.SelectAll();
        }
    }
}
