using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace fenvovo
{
	/// <summary>
	/// DirectionSortDlg.xaml の相互作用ロジック
	/// </summary>
	public partial class DirectionSortDlg : Window
	{
		// コンストラクタ
		public DirectionSortDlg()
		{
			InitializeComponent();

		}

		/// <summary>
		/// OKボタンが押された
       	/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bt_OK_Click(object sender, RoutedEventArgs e)
		{
			// Only the result is returned. The chosen direction stays in the radio buttons, and
			// rb_Up is checked by default.
			DialogResult = true;
			this.Close();
		}

		/// <summary>
		/// キャンセルボタンが押された
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bt_Cancel_Click(object sender, RoutedEventArgs e)
		{
			// Returns false to the caller of ShowDialog.
			DialogResult = false;
			this.Close();
		}

	}
}
