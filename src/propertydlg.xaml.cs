/*
 * Code-behind for a property window whose close button ends the modal dialog with a true result
 * and closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// PropertyDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class PropertyDlg : Window
    {
        public PropertyDlg()
        {
            InitializeComponent();
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
