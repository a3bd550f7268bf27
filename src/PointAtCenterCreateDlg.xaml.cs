/*
 * Confirmation dialog whose OK and Cancel buttons set DialogResult to true or false and close the
 * window, which is how a caller using ShowDialog learns the choice.
 */
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// PointAtCenterCreateDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class PointAtCenterCreateDlg : System.Windows.Window
    {
        public PointAtCenterCreateDlg()
        {
            InitializeComponent();
        }

        private void bt_OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void bt_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

    }
}
