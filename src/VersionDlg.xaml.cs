using System.Reflection;
using System.Windows;

namespace fenvovo
{
    /// <summary>
    /// "バージョン情報"ダイアログボックス
    /// </summary>
    public partial class VersionDlg : Window
    {
        /// <summary>
        /// "バージョン情報"ダイアログボックスのコンストラクタ
        /// </summary>
        public VersionDlg()
        {
            InitializeComponent();

            // アセンブリの現在のバージョンを取得
            Assembly assembly = Assembly.GetEntryAssembly();
            // The version shown is the assembly version from AssemblyName, not the file version.
            AssemblyName assemblyName = assembly.GetName();

            // ダイアログボックスのプロダクト名を格納
            object[] attr1 = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            // When the attribute is missing, the label keeps its prior content.
            if ((attr1 != null) && (attr1.Length > 0))
            {
                name.Content = ((AssemblyProductAttribute)attr1[0]).Product;
            }

            // ダイアログボックスのバージョン情報を格納
            version.Content = string.Format("Version {0}", assemblyName.Version);

            // ダイアログボックスの著作権情報を格納
            object[] attr2 = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if ((attr2 != null) && (attr2.Length > 0))
            {
                copyright.Content = ((AssemblyCopyrightAttribute)attr2[0]).Copyright;
            }
        }


        #region イベント ハンドラ…

        /// <summary>
        /// OKボタンのクリック ハンドラ
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // With DialogResult set to true, ShowDialog returns true to the caller.
            DialogResult = true;
            Close();
        }

        #endregion
    }
}
