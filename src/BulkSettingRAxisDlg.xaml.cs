/*
 * A WPF dialog that collects one R-axis number, a mode that is either a direction offset or a
 * fixed value, and a cut-passing-point flag. The radio buttons and check box write the mode and
 * flag into properties as the user clicks. The OK button validates the text against a limit that
 * depends on the mode, stores the number in RAxis_value and closes with DialogResult true. These
 * properties are meant to be read once the dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace fenvovo
{
    /// <summary>
    /// BulkSettingRAxisDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class BulkSettingRAxisDlg : Window
    {
        public enum SettingsType : int
        {
            Direction = 0,
            Fixed     = 1
        }

        public double RAxis_value { get; set; }

        /// <summary>
        /// Before any radio button is checked, this holds the enum default, Direction (0).
        /// </summary>
        public SettingsType Settings { get; set; }
        public bool IsCutPassingPoint { get; set; }

        public BulkSettingRAxisDlg()
        {
            InitializeComponent();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // 入力値のエラーチェック
            try
            {
                // 入力値のエラーチェック
                if (JgUtility.isRegalInputData(tbR.Text, true, true) == false)
                {
                    string strCaption = Properties.Resources.GeneralTitle;
                    string msgError = Properties.Resources.ErrorIllegalCharNumDotMinus;
                    MessageBox.Show(msgError, strCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    return;
                }

                // The parse sits inside the try, so any exception it throws reaches the general
                // error message below and leaves the dialog open.
                double value = JgUtility.ParseStrToDouble(tbR.Text);

                
                // The limit depends on the mode: Direction allows up to 180 and Fixed up to 720.
                // For example, -200 is rejected in Direction but accepted in Fixed.
                if( this.Settings == SettingsType.Direction )
                {
                    if( 180.0 < System.Math.Abs( value ) ) {
                    string strCaption = Properties.Resources.GeneralTitle;
                    string msgError   = Properties.Resources.ErrorRAxisOffsetValue;
                    MessageBox.Show( msgError, strCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation );

                    return;
                    }
                }
                else if( 720.0 < System.Math.Abs( value ) ) {
                    string strCaption = Properties.Resources.GeneralTitle;
                    string msgError   = Properties.Resources.ErrorRAxisBulkValue;
                    MessageBox.Show( msgError, strCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation );

                    return;
                }

                // The value is stored only after it passes both checks, so a rejected input never
                // overwrites the earlier value.
                RAxis_value = value;

                DialogResult = true;
                Close();
            }
            catch
            {
                string strCaption = Properties.Resources.GeneralTitle;
                string msgError = Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show(msgError, strCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void command_KeyDown(object sender, KeyEventArgs e)
        {
            //0～9 ,　テンキー（0～9，-，.）　OemPeriod：”.” OemMinus:”-” Subtract: テンキー”-”,　"tab", "Esc" ,"Enter","del"
            if ((Key.D0 <= e.Key && e.Key <= Key.D9)
                || (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9)
                || (Key.Decimal == e.Key || Key.OemPeriod == e.Key
                    || Key.OemMinus == e.Key || Key.Subtract == e.Key
                    || Key.Escape == e.Key || Key.Enter == e.Key || Key.Delete == e.Key || Key.Back == e.Key || Key.Tab == e.Key)
              )
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

        }

        private void command_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Selecting the whole text means the first key typed replaces the old value.
            textBox.SelectAll();
        }

        private void radioButtonDirction_Checked( object sender, RoutedEventArgs e )
        {
            this.Settings = SettingsType.Direction;
            checkBoxCutPassingPoint.IsEnabled = true;
        }

        private void radioButtonFxed_Checked( object sender, RoutedEventArgs e )
        {
            this.Settings = SettingsType.Fixed;
            // Disabling the box does not reset IsCutPassingPoint, so it keeps its last value.
            checkBoxCutPassingPoint.IsEnabled = false;
        }


        private void checkBoxCutPassingPoint_Checked( object sender, RoutedEventArgs e )
        {
            this.IsCutPassingPoint = true;
        }

        private void checkBoxCutPassingPoint_Unchecked( object sender, RoutedEventArgs e )
        {
            this.IsCutPassingPoint = false;
        }



    }
}
