namespace fenvovo
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// ImportAutoConnectDlg.xaml の相互作用ロジック
	/// </summary>
	public partial class ImportAutoConnectDlg : Window
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ImportAutoConnectDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// OKボタン押下時の処理
		/// </summary>
		private void btOK_Click(object sender, RoutedEventArgs e)
		{
			// True marks OK. The caller reads the chosen direction from the radio buttons; the
			// start side is checked by default.
			this.DialogResult = true;
			this.Close();
		}

		/// <summary>
		/// キャンセルボタン押下時の処理
		/// </summary>
		private void btCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}
	}
}
