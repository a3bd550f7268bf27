/*
 * Parses the command-line arguments at startup into static fields that the rest of the program
 * reads, then creates and shows the main window. Each argument is matched by its first three
 * characters: /S: sets the sync code, /G: the grid unit, /L: the culture and /R: the R-axis count.
 * Anything else, including any argument shorter than three characters, is taken as the file path.
 * Arguments are read in order, so a later one of the same kind overwrites an earlier one. When the
 * application loses activation, it asks the main window to request a sync.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using fenvovo.Properties;

namespace fenvovo
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        public static string paramPath = null;
        public static string strSyncCode = null;
        /// <summary>
        /// Defaults to English; only /L: followed by ja, en, zh, tw or de changes it.
        /// </summary>
        public static string strCulture = CultureString.EngString;
        /// <summary>
        /// 0 stands for mm and is the default, 1 for inch; for example /G:inch sets 1.
        /// </summary>
        public static int m_gridCode = 0;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //起動時引数のログを残す
            List<string> logArgs = new List<string>();
            logArgs.Add(DateTime.Now.ToString());
            logArgs.Add(string.Format("起動時オプション[{0}]", string.Join(" ", e.Args)));
           
            for (int iLoop = 0; iLoop < e.Args.Count(); iLoop++)
            {
                // Checked first so that the Substring(0, 3) calls below never run on a string
                // shorter than three characters; an argument such as "ab" becomes the path.
                if (e.Args[iLoop].Length < 3)
                {
                    App.paramPath = e.Args[iLoop];
                }
                else if (e.Args[iLoop].Substring(0, 3) == "/S:")
                {
                    // Takes everything after the prefix, so "/S:" alone gives an empty sync code.
                    App.strSyncCode = e.Args[iLoop].Substring(3, e.Args[iLoop].Length - 3);
                }
                else if (e.Args[iLoop].Substring(0, 3) == "/G:")
                {
                    // グリッドコードの状態
                    switch (e.Args[iLoop].Substring(3, e.Args[iLoop].Length - 3))
                    {
                        case "mm":
                            App.m_gridCode = 0;
                            break;
                        case "inch":
                            App.m_gridCode = 1;
                            break;
                        // An unknown unit such as /G:cm leaves the current value.
                        default:
                            break;
                    }
                }
                else if (e.Args[iLoop].Substring(0, 3) == "/L:")
                {
                    // カルチャ名の保存先
                    switch (e.Args[iLoop].Substring(3, e.Args[iLoop].Length - 3))
                    {
                        case "ja":
                            App.strCulture = CultureString.JPNString;
                            break;
                        case "en":
                            App.strCulture = CultureString.EngString;
                            break;
                        case "zh":
                            App.strCulture = CultureString.ChnString;
                            break;
                        case "tw":
                            App.strCulture = CultureString.TwnString;
                            break;
                        case "de":
                            App.strCulture = CultureString.GmnString;
                            break;
                        default:
                            // An unknown code such as /L:fr keeps the culture chosen so far.
                            break;
                    }
                }
                else if (e.Args[iLoop].Substring(0, 3) == "/R:")
                {
                    // R 軸数が引き渡される。
                    int result;
                    // A non-numeric value such as /R:x leaves ProjectMng.EnableRAxis unchanged,
                    // and the log line below still records the current value.
                    if (int.TryParse(e.Args[iLoop].Substring(3, e.Args[iLoop].Length - 3), out result))
                    {
                        ProjectMng.EnableRAxis = result;

                    }
                    logArgs.Add("R軸数指定:" + ProjectMng.EnableRAxis);

                }
                else
                {
                    // Any argument that matches no prefix lands here, whatever its content.
                    App.paramPath = e.Args[iLoop];
                }
            }

            logArgs.Add("");
            string logString = string.Join("\r\n", logArgs);

            MainWindow mainWnd = new MainWindow();
            this.MainWindow = mainWnd;
            mainWnd.Show();
        }

        //注意：この処理中は全画面からの受信が止まるので、できるだけ短く！！
        private void Application_Deactivated(object sender, EventArgs e)
        {
            //（ダブル起動保険機能の為）
            //アプリ非アクティブになったことを、他画面へ通知する
            MainWindow mainWnd = this.MainWindow as MainWindow;
            mainWnd.RequestSyncForAppDeactivated();
        }

    }
}
