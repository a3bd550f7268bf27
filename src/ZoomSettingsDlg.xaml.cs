/*
 * Dialog for entering a zoom scale in tbScale. OK checks the characters with
 * JgUtility.isRegalInputData, parses the text and accepts only 10 to 40000 before closing with
 * DialogResult true; Cancel closes with false. A key filter and select-all on focus help with
 * numeric entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using fenvovo.Properties;

namespace fenvovo
{
    /// <summary>
    /// ZoomSettingsDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ZoomSettingsDlg : Window
    {
        public ZoomSettingsDlg()
        {
            InitializeComponent();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rejected characters show a message, and the dialog stays open.
                if (JgUtility.isRegalInputData(tbScale.Text, false, false) == false)
                {
                    string url = Properties.Resources.GeneralTitle;
                    string str = Properties.Resources.ErrorIllegalCharNum;
                    MessageBox.Show(str, url, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                double dataZoomScale = JgUtility.ParseStrToDouble(this.tbScale.Text);

                // Both bounds are inclusive, so 10 and 40000 are accepted and 9.9 is rejected.
                if (dataZoomScale < 10.0 || dataZoomScale > 40000.0)
                {
                    string url = Properties.Resources.GeneralTitle;
                    string str = Properties.Resources.ErrorZoomScaleValue;
                    MessageBox.Show(str, url, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                this.DialogResult = true;
                Close();
            }
            catch
            {
                // Any exception raised during validation or parsing shows a general input error,
                // and the dialog stays open.
                string url = Properties.Resources.GeneralTitle;
                string str = Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(str, url, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            // 数値入力以外を押された時は無視する
            if ((Key.D0 <= e.Key && e.Key <= Key.D9) ||		// 数字入力(キーボード)
                (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9) ||		// 数字入力(テンキー)
                e.Key == Key.Escape || e.Key == Key.Return ||	// Escapeキーとエンターキー
                e.Key == Key.Delete || e.Key == Key.Back ||		// DELETEキーとバックスペースキー
                e.Key == Key.Tab								// TAB
               )
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            // TextBoxｍ先に文字列を選択する
            TextBox box = sender as TextBox;
            // Selecting all lets the next typed digits replace the previous value.
            box.SelectAll();
        }
    }
}
