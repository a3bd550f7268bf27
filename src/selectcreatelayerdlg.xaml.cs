/*
 * Code-behind for a modal OK/Cancel window: OK closes it with DialogResult true and Cancel with
 * false, and ShowDialog returns that value to the code that opened it.
 */
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// SelectCreateLayerDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectCreateLayerDlg : Window
    {
        public SelectCreateLayerDlg()
        {
            InitializeComponent();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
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
