using System.Windows;
using System.Windows.Controls;

namespace fenvovo
{
	/// <summary>
	/// SelectSyncDlg.xaml の相互作用ロジック
	/// </summary>
	public partial class SelectSyncDlg : Window
	{
		// 選択したウィンド情報
		private WindowInfo _selectedWindow;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SelectSyncDlg()
		{
			InitializeComponent();
		}

		// 選択したウィンドの情報を呼び出し元に返答する
		public WindowInfo SelectedWindow
		{
			// Stays null until OK succeeds with a selection. It is also null if the selected item
			// is not a WindowInfo.
			get { return this._selectedWindow; }
		}

		/// <summary>
		/// [実行]ボタンを押し、ダイアログを終了する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bn_OK_Click(object sender, RoutedEventArgs e)
		{
			// With nothing selected the dialog stays open, and the previous selection is kept.
			if (this.listView1.SelectedItem == null)
			{
				// ウィンド情報が選択されていない場合
				MessageBox.Show(this, Properties.Resources.DlgNoSelectMsg);	// ウィンドを選択してください
				return;
			}
			// 選択したウィンド情報をメンバに保持させる
			this._selectedWindow = this.listView1.SelectedItem as WindowInfo;

			// Setting DialogResult ends ShowDialog, which returns true.
			DialogResult = true;
		}

		/// <summary>
		/// [取消]ボタンを押し、ダイアログを終了する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bn_Cancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
