/*
 * A modal dialog that takes an X and a Y offset. A key filter limits what can be typed into its
 * text boxes. The OK button checks the text of both boxes with JgUtility.isRegalInputData, then
 * parses them and requires each value to lie within ±2400. Only when every check passes does it
 * close with DialogResult true; Cancel closes with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvovo
{
    /// <summary>
    /// ImportOffsetDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportOffsetDlg : Window
    {
        public ImportOffsetDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Allows digits (top row and keypad), decimal point, period, minus, Delete, Backspace and
        /// Tab. Any other key, including arrows and Enter, is swallowed. Text can still arrive by
        /// other routes such as pasting, which is why OK checks the text again.
        /// </summary>
        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            //入力値チェック
            if (Key.D0 <= e.Key && e.Key <= Key.D9 ||
                Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9 ||
                Key.Decimal == e.Key || Key.OemPeriod == e.Key || Key.OemMinus == e.Key || Key.Subtract == e.Key ||
                Key.Delete == e.Key || Key.Back == e.Key || Key.Tab == e.Key)
            {
                //数値及び小数点、操作用キーの入力の場合Handleしない
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            // フォーカス受け取り時は文字列全体を選択する
            TextBox tb = sender as TextBox;
            // The handler expects a TextBox as sender; with any other sender the `as` cast yields
            // null and this call throws.
            tb.SelectAll();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            //入力チェック
            if (!JgUtility.isRegalInputData(this.tbOffsetX.Text, true, true) ||
                !JgUtility.isRegalInputData(this.tbOffsetY.Text, true, true))
            {
                string messageTitle = fenvovo.Properties.Resources.GeneralTitle;
                string messageBody = fenvovo.Properties.Resources.ErrorIllegalCharNumDotMinus;
                MessageBox.Show(messageBody,messageTitle,MessageBoxButton.OK,MessageBoxImage.Warning);
                return;
            }

            double offsetX = JgUtility.ParseStrToDouble(this.tbOffsetX.Text);
            double offsetY = JgUtility.ParseStrToDouble(this.tbOffsetY.Text);
            // Bounds are inclusive: 2400 and -2400 are accepted, while 2400.5 shows the warning
            // and keeps the dialog open.
            if (offsetX < -2400 || offsetX > 2400
                || offsetY < -2400 || offsetY > 2400)
            {
                string messageTitle = fenvovo.Properties.Resources.GeneralTitle;
                string messageBody = fenvovo.Properties.Resources.ErrorPointValue2400;
                MessageBox.Show(messageBody, messageTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Reached only when both values pass, so ShowDialog returns true only for valid input.
            this.DialogResult = true;
            this.Close();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
