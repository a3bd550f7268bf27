/*
 * Holds a window's title and native handle together with a sync code and a connection flag;
 * SyncStatus turns the flag into one of two resource strings.
 */
using System;
namespace fenvovo
{
    public class WindowInfo
    {
        public WindowInfo() {
            WindowTitle = string.Empty;
            WindowHandle = IntPtr.Zero;
        }
        public string WindowTitle { get; set; }
        public nint WindowHandle { get; set; }


        public double SyncCode { get; set; }
        /// <summary>
        /// Recomputed from _isConnect on every read. Setting IsConnect raises no change
        /// notification.
        /// </summary>
        public string SyncStatus
        {
            get
            {
                if (_isConnect) {
                    return fenvovo.Properties.Resources.StatusSyncConnect;
                }
                return fenvovo.Properties.Resources.StatusSyncUnConnect;
            }
        }
        private bool _isConnect;
        public bool IsConnect
        {
            get
            {
                return _isConnect;
            }
            set
            {
                _isConnect = value;
            }
        }
    }
}
