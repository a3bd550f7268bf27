/*
 * Modal dialog for choosing a grid interval from the combo box list or its text. The caller sets
 * GridCode first, which fills cbGridInterval with preset intervals for mode 0 or mode 1. OK
 * validates the combo text, trims it to 2 or 3 decimals depending on that mode, checks the range
 * and closes with DialogResult true, after which the caller reads Interval. Cancel closes with
 * DialogResult false.
 */
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// GridIntervalSettingDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class GridIntervalSettingDlg : System.Windows.Window
    {
        /// <summary>
        /// Holds the result of the last OK attempt; it is overwritten even when the range check
        /// then rejects the value.
        /// </summary>
        double interval;
        int m_gridCode;

        #region プロパティ
        public double Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        public int GridCode
        {
            get { return m_gridCode; }
            set
            {
                // Items are appended and never cleared, so GridCode should be set once per dialog.
                // Any value other than 0 or 1 adds no presets but is still stored, and OK then
                // uses 2 decimals.
                switch (value)
                {
                    case 0://mmモード
                        cbGridInterval.Items.Add(0.01);
                        cbGridInterval.Items.Add(0.02);
                        cbGridInterval.Items.Add(0.05);
                        cbGridInterval.Items.Add(0.1);
                        cbGridInterval.Items.Add(0.2);
                        cbGridInterval.Items.Add(0.5);
                        cbGridInterval.Items.Add(1);
                        cbGridInterval.Items.Add(2);
                        cbGridInterval.Items.Add(5);
                        cbGridInterval.Items.Add(10);
                        cbGridInterval.Items.Add(20);
                        cbGridInterval.Items.Add(50);
                        cbGridInterval.Items.Add(100);
                        break;
                    case 1://inchモード
                        //1in=25.4mm
                        cbGridInterval.Items.Add(0.254);
                        cbGridInterval.Items.Add(0.508);
                        cbGridInterval.Items.Add(1.27);
                        cbGridInterval.Items.Add(2.54);
                        cbGridInterval.Items.Add(5.08);
                        cbGridInterval.Items.Add(12.7);
                        cbGridInterval.Items.Add(25.4);
                        cbGridInterval.Items.Add(50.8);
                        break;
                }
                m_gridCode = value;
            }
        }
        #endregion

        public GridIntervalSettingDlg()
        {
            InitializeComponent();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (JgUtility.isRegalInputData(cbGridInterval.Text, true, false) == false)
                {
                    // 文字入力エラー
                    string str1, str2;
                    str1 = fenvovo.Properties.Resources.GeneralTitle;
                    str2 = fenvovo.Properties.Resources.ErrorIllegalCharNumDot;
                    MessageBox.Show(str2, str1, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                interval = JgUtility.ParseStrToDouble(cbGridInterval.Text);
                // Inch mode keeps 3 decimals and every other code keeps 2, matching the finest
                // preset in each list: 0.254 and 0.01.
                interval = JgUtility.OmitDecimals(interval, m_gridCode == 1 ? 3u : 2u);

                // Accepted range is above 0 up to 100 inclusive: 0 or a negative value is
                // rejected, 100 is accepted and 100.01 is rejected. On rejection the dialog stays
                // open, but interval already holds the rejected number.
                if (interval <= 0.0 || 100.0 < interval)
                {
                    // 間隔値異常
                    string str1, str2;
                    str1 = fenvovo.Properties.Resources.GeneralTitle;
                    str2 = fenvovo.Properties.Resources.ErrorIntervalValue;
                    MessageBox.Show(str2, str1, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                this.DialogResult = true;
                this.Close();
            }
            catch
            {
                // 入力値異常
                string str1, str2;
                // Reached when the validator or the parser throws; the dialog stays open and
                // DialogResult is not set.
                str1 = fenvovo.Properties.Resources.GeneralTitle;
                str2 = fenvovo.Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(str2, str1, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Interval keeps whatever an earlier OK attempt wrote into it.
            this.DialogResult = false;
            this.Close();
        }
    }
}
