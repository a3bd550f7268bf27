/*
 * A waiting dialog the user cannot close from the title bar. Once its window handle exists, it
 * clears the system-menu style, which removes the title-bar buttons. It also hooks the window
 * procedure and swallows SC_CLOSE system commands, which the close button and Alt+F4 send. The
 * Cancel button only changes the label text and does not close the window itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace fenvovo
{
    /// <summary>
    /// SyncWaitDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class SyncWaitDlg : Window
    {
        //ウィンドウスタイル
        private const int GWL_STYLE = -16;
        /// <summary>
        /// Style bit whose removal hides the system menu along with the minimize, maximize and
        /// close buttons.
        /// </summary>
        private const int WS_SYSMENU = 0x80000;

        //メニュー Enableフラグ
        const uint MF_BYCOMMAND = 0x00000000;
        const uint MF_GRAYED = 0x00000001;  //灰色
        const uint MF_ENABLED = 0x00000000; //有効
        const uint MF_DISABLED = 0x00000002;//無効

        /// <summary>
        /// System-command id for closing; the hook compares against it after masking.
        /// </summary>
        const uint SC_CLOSE = 0xF060;       //システムメニュー 閉じるボタン

        //WM_**** 値
        const int WM_SHOWWINDOW = 0x00000018;
        const int WM_SYSCOMMAND = 0x00000112;
        const int WM_CLOSE = 0x00000010;

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(System.IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        static extern bool EnableMenuItem(System.IntPtr hMenu, uint uIDEnableItem, uint uEnable);


        public SyncWaitDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnSourceInitialized is the earliest point where the HWND exists, and both the hook and
        /// the style change need that handle.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // メッセージフック
            WindowInteropHelper helper = new WindowInteropHelper(this);  //IntPtrを取得するためのWPFのヘルパークラス HWNDを取る
            HwndSource source = HwndSource.FromHwnd(helper.Handle);
            if (source != null)
            {
                source.AddHook(wndProc);
            }
            //ウィンドウスタイル No 最小化、最大化;
            int oldWindowStyle = GetWindowLong(helper.Handle, GWL_STYLE);
            oldWindowStyle &= ~WS_SYSMENU;     //最大化、最小化、閉じるボタンを消す
            SetWindowLong(helper.Handle, GWL_STYLE, oldWindowStyle);
        }

        //   ウィンドウプロシージャ(フック)
        IntPtr wndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND)
            {
                // Windows uses the low four bits of the SC_* value internally, so they are masked
                // off before comparing.
                if ((wParam.ToInt32() & 0xFFF0) == SC_CLOSE)
                {
                    //閉じるボタン(×ボタン)は常にキャンセル
                    handled = true;
                }
            }
            // With handled set to true, WPF and the default procedure skip the close; every other
            // message is left unhandled and takes its normal path.
            return IntPtr.Zero;
        }

        private void bn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Only the label changes here; the window stays open.
            TextLabel.Content = fenvovo.Properties.Resources.SyncWriteWaitCancelText;
        }
    }
}
