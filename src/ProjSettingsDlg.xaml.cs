/*
 * Modal dialog for entering X/Y work-area limits and a spacing value. OK runs its checks in order:
 * allowed characters, min below max, limits within ±1200, then spacing within 0–1000. The first
 * failing check shows a message and leaves the dialog open, and only when all pass is DialogResult
 * set true. Key handlers filter keystrokes in the text boxes, and focusing a box selects its text.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using fenvovo.Properties;

namespace fenvovo
{
    /// <summary>
    /// ProjSettingsDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ProjSettingsDlg : Window
    {
        // コンストラクタ
        public ProjSettingsDlg()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// 【OK】
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // Each check returns after its message, so later checks run only when earlier ones
            // pass. Text that passes the character check but cannot parse, such as "1.2.3" or "-",
            // throws into the catch.
            try
            {
                //不許可文チェック
                if (!JgUtility.isRegalInputData(tbMinX.Text, true, true) ||
                    !JgUtility.isRegalInputData(tbMinY.Text, true, true) ||
                    !JgUtility.isRegalInputData(tbMaxX.Text, true, true) ||
                    !JgUtility.isRegalInputData(tbMaxY.Text, true, true) )
                {
                    string caption = Properties.Resources.GeneralTitle;        // エラー
                    string message = Properties.Resources.ErrorIllegalCharNumDotMinus;  // 数字以外が入力されている
                    MessageBoxResult ret = System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                //不許可文チェック
                if (!JgUtility.isRegalInputData(tbSpacePixel.Text, false, false))
                {
                    string caption = Properties.Resources.GeneralTitle;        // エラー
                    string message = Properties.Resources.ErrorIllegalCharNum;  // 数字以外が入力されている
                    MessageBoxResult ret = System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                
                //範囲チェック
                if (JgUtility.ParseStrToDouble(tbMinX.Text) >= JgUtility.ParseStrToDouble(tbMaxX.Text) ||
                    JgUtility.ParseStrToDouble(tbMinY.Text) >= JgUtility.ParseStrToDouble(tbMaxY.Text) )
                {
                    string caption = Properties.Resources.GeneralTitle;                // エラー
                    string message = Properties.Resources.ErrorWorkSizeRange;         // 下限値が上限値を超えている
                    MessageBoxResult ret = MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);  // エラー
                    return;
                }

                //最大/最小チェック
                if (JgUtility.ParseStrToDouble(tbMinX.Text) < -1200 ||
                    JgUtility.ParseStrToDouble(tbMaxX.Text) > 1200 ||
                    JgUtility.ParseStrToDouble(tbMinY.Text) < -1200 ||
                    JgUtility.ParseStrToDouble(tbMaxY.Text) > 1200)
                {
                    string caption = Properties.Resources.GeneralTitle;        // エラー
                    string message = Properties.Resources.ErrorWorkSizeMinMax;  // ワークサイズの値が大きすぎます
                    MessageBoxResult ret = MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);  // エラー
                    return;
                }
                
                //最大/最小チェック
                if (JgUtility.ParseStrToDouble(tbSpacePixel.Text) < 0 ||
                    JgUtility.ParseStrToDouble(tbSpacePixel.Text) > 1000)
                {
                    string caption = Properties.Resources.GeneralTitle;        // エラー
                    string message = Properties.Resources.ErrorSpaceSizeMinMax;  // ワークスペースの値が大きすぎます
                    MessageBoxResult ret = MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);  // エラー
                    return;
                }
                // The caller's ShowDialog returns true, and only after every check above has
                // passed.
                this.DialogResult = true;
                Close();
                return;
            }
            catch
            {
                // A parse failure in any check lands here, and the dialog stays open.
                string caption = Properties.Resources.GeneralTitle;        // エラー
                string message = Properties.Resources.ErrorInputValueGeneral;  // 数値を正しく入力してください。
                MessageBoxResult ret = System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 【キャンセル】
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false to the caller.
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        ///  数値以外の文字入力をさせない
        /// </summary>
        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            // 数値入力と許可情報以外を拒否
            if (Key.D0 <= e.Key && e.Key <= Key.D9   // 0～9
                || Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9 //（テンキー）0～9
                || Key.Decimal == e.Key
                || Key.OemPeriod == e.Key
                || Key.OemMinus == e.Key
                || Key.Subtract == e.Key
                || Key.Delete == e.Key
                || Key.Back == e.Key        // BackSpaceを有効にする
                || Key.Tab == e.Key)        // Tabを有効にする
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 数値以外の文字入力をさせない
        /// </summary>
        private void command_KeyDown2(object sender, KeyEventArgs e)
        {
            // 数値入力と許可情報以外を拒否
            if (Key.D0 <= e.Key && e.Key <= Key.D9   // 0～9
                || Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9 //（テンキー）0～9
                || Key.Delete == e.Key
                || Key.Back == e.Key        // BackSpaceを有効にする
                || Key.Tab == e.Key)        // Tabを有効にする
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// すべて選択
        /// </summary>
        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler expects a TextBox sender; any other sender makes tb null and SelectAll
            // throws.
            TextBox tb = sender as TextBox;
            tb.SelectAll();
        }
    }
}
