/*
 * Modal dialog whose OK and Cancel buttons only set DialogResult to true or false; in WPF that
 * also closes a window opened with ShowDialog and returns the value.
 */
using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
    /// <summary>
    /// ChangeLanguageDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class ChangeLanguageDlg : Window
    {
        public ChangeLanguageDlg()
        {
            InitializeComponent();
        }

        private void bn_OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void bn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
