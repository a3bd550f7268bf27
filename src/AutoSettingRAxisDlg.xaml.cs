/*
 * Modal dialog that reads an R-axis offset from the text box tbR, checks it and hands it back to
 * the caller. The key filter lets only digit, point and minus keys and a few editing and
 * navigation keys reach the box, and focusing the box selects its text. The OK handler validates
 * the whole text again, stores the number in RAxis_value and closes with DialogResult true; Cancel
 * closes with DialogResult false, so the caller should read RAxis_value only after a true result.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// AutoSettingRAxisDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoSettingRAxisDlg : System.Windows.Window
    {

        #region プロパティ

        /// <summary>
        /// 画面にセットされた値
        /// </summary>
        public double RAxis_value { get; set; }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AutoSettingRAxisDlg()
        {
            InitializeComponent();
        }

        #endregion コンストラクタ

        #region イベント

        #region ボタンコントロールのイベント

        #region btOK_Click

        /// <summary>
        /// Ｒ軸オフセット設定 OKボタン クリックイベント
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // An exception from the validator or the parser falls to the catch below, which shows
            // the general input error and leaves the dialog open.
            try
            {
                // 半角文字チェック
                if (JgUtility.isRegalInputData(tbR.Text, true, true) == false)
                {
                    // 文字入力エラーメッセージ表示 
                    string str1, str2;
                    str1 = fenvovo.Properties.Resources.GeneralTitle;
                    str2 = fenvovo.Properties.Resources.ErrorIllegalCharNumDotMinus;
                    MessageBox.Show(str2, str1, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                double StrToJogValue = JgUtility.ParseStrToDouble(tbR.Text);
                // Bounds are inclusive: 180 and -180 are accepted, while 180.5 or -181 show the
                // range error and return without touching RAxis_value, so the dialog stays open
                // for another try.
                if (StrToJogValue < -180.0 || StrToJogValue > +180.0)
                {
                    // Ｒ軸オフセット値範囲外エラーメッセージ表示 
                    string str1, str2;
                    str1 = fenvovo.Properties.Resources.GeneralTitle;
                    str2 = fenvovo.Properties.Resources.ErrorRAxisOffsetValue;
                    MessageBox.Show(str2, str1, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // 呼び出し元にパラメータをセットする為、フィールドに値を設定
                this.RAxis_value = StrToJogValue;

                // Set before Close so the caller's ShowDialog returns true.
                this.DialogResult = true;

                // 自画面を閉じる
                this.Close();
            }
            catch
            {
                // 入力値異常
                string str1, str2;
                str1 = fenvovo.Properties.Resources.GeneralTitle;
                str2 = fenvovo.Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(str2, str1, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        #endregion btOK_Click

        #region btCancel_Click

        /// <summary>
        /// キャンセルボタン クリックイベント
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            // 自画面を閉じる
            this.Close();
        }

        #endregion btCancel_Click

        #endregion ボタンコントロールのイベント

        #region TextBoxコントロールのイベント

        #region TextBox_KeyDown

        /// <summary>
        /// TextBox KeyDown キーボードイベント処理
        /// </summary>
        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            // Filters by key code only: allowed keys pass with Handled false, and every other key
            // is marked handled so the text box never receives it. Escape, Return and Tab are left
            // unhandled too, so they keep their normal effect.
            if ((Key.D0 <= e.Key && e.Key <= Key.D9) ||
                    (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9) ||
                         (Key.Decimal == e.Key || Key.OemPeriod == e.Key || Key.OemMinus == e.Key || Key.Subtract == e.Key || Key.Escape == e.Key || Key.Return == e.Key || Key.Delete == e.Key || Key.Back == e.Key || Key.Tab == e.Key))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        #endregion TextBox_KeyDown

        #region command_GotFocus
        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            // The cast means this handler may only be attached to TextBox controls; selecting all
            // lets a new entry replace the old value instead of being added to it.
            TextBox tb = (TextBox)sender;
            tb.SelectAll();
        }
        #endregion command_GotFocus

        #endregion TextBoxコントロールのイベント

        #endregion イベント
    }
}
