/*
 * Dialog that asks for X and Y offsets and closes with DialogResult true only when both texts pass
 * the JgUtility character check, parse, and lie within -2400 to 2400. Otherwise a localized
 * warning is shown and the dialog stays open. The KeyDown handler limits keystrokes to digits,
 * period, minus and editing keys. The GotFocus handler selects a text box's whole text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace fenvovo
{
    /// <summary>
    /// ShapeMoveDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ShapeMoveDlg : Window
    {
        public ShapeMoveDlg()
        {
            InitializeComponent();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!JgUtility.isRegalInputData(tbMoveX.Text, true, true) || !JgUtility.isRegalInputData(tbMoveY.Text, true, true))
                {
                    string tit = Properties.Resources.GeneralTitle;
                    string message = Properties.Resources.ErrorIllegalCharNumDotMinus;
                    MessageBox.Show(message, tit, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                double x = JgUtility.ParseStrToDouble(tbMoveX.Text);
                double y = JgUtility.ParseStrToDouble(tbMoveY.Text);

                // Both bounds are inclusive: 2400.0 is accepted and 2400.1 is rejected.
                if (x < -2400.0 || x > 2400.0 || y < -2400.0 || y > 2400.0)
                {
                    string tit = Properties.Resources.GeneralTitle;
                    string message = Properties.Resources.ErrorPointValue2400;
                    MessageBox.Show(message, tit, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                this.DialogResult = true;
                this.Close();
            }
            catch
            {
                // Any exception from the check or the parse ends here and shows a general input
                // error instead of the range message.
                string tit = Properties.Resources.GeneralTitle;
                string message = Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(message, tit, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        //
        // 数値入力コントロールに入力可能なキー入力データを 0-9，ピリオド，マイナスに制限する
        //     キートップは，[9,8,...,2,1,0], NumPad[9,8,..,2, 1,0], DecimalPoint,OemPeriod,Oemminus,SubTract
        //
        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys outside the list are marked handled so they produce no text; Escape, Enter,
            // Tab, Delete and Backspace pass so editing and dialog keys keep working.
            if ((Key.D0 <= e.Key && e.Key <= Key.D9) || (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9) // [0,1,..,9], [NumpPad:0, 1,..,9]
             || (e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemMinus || e.Key == Key.Subtract  // 特殊キー
             || (e.Key == Key.Escape || e.Key == Key.Enter || e.Key == Key.Delete || e.Key == Key.Back || e.Key == Key.Tab)))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        // フォーカスを受け取ったら選択中のエレメント全体を選択状態にする
        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler only works when attached to a TextBox, because the cast result is used
            // without a null check.
            TextBox tb = sender as TextBox;
            tb.SelectAll();
        }


    }   // class ShapeMoveDlg

}
