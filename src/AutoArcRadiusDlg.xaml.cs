/*
 * Modal dialog that checks the radius typed into tbRadius and closes with DialogResult true only
 * when the text is numeric and within range. Any failed check shows a warning and leaves the
 * dialog open.
 */
using System.Windows;
using System.Windows.Controls;
using fenvovo.Properties;

namespace fenvovo
{
    public partial class AutoArcRadiusDlg : Window
    {
        public AutoArcRadiusDlg()
        {
            InitializeComponent();
        }



        private void bt_OK_Click( object sender, RoutedEventArgs e )
        {
            try {
                if( !JgUtility.isRegalInputData( tbRadius.Text, true, false ) ) {
                    var caption = Properties.Resources.GeneralTitle;
                    var strMsg = Properties.Resources.ErrorIllegalCharNumDot;
                    MessageBox.Show( strMsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning );
                    return;
                }
                var val = JgUtility.ParseStrToDouble( tbRadius.Text );
                // The accepted range is 0 < value <= 1200.0. For example, 0 and 1200.5 are
                // rejected, while 0.1 and 1200 pass.
                if( ( val <= 0 ) || ( 1200.0 < val ) ) {
                    var caption = Properties.Resources.GeneralTitle;
                    var strMsg = Properties.Resources.ErrorRadiusValue;
                    MessageBox.Show( strMsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning );
                    return;
                }

                this.DialogResult = true;
                this.Close();
            } catch {
                var caption = Properties.Resources.GeneralTitle;
                var strMsg = Properties.Resources.ErrorInputValueGeneral;
                MessageBox.Show( strMsg, caption, MessageBoxButton.OK, MessageBoxImage.Warning );
                return;
            }
        }

        private void bt_Cancel_Click( object sender, RoutedEventArgs e )
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
