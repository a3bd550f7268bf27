/*
 * Links this WPF window with other top-level windows using Win32 messages, window properties,
 * named kernel objects and shared memory. GetJRCWindows lists windows that carry the JRC property
 * and asks each one for its sync code and status. SyncStartRequest or ReceiveSyncStart then stores
 * a partner handle, a sync code and _isSync, and later calls depend on these. For a write round,
 * ReceiveSyncBegin takes a mutex named from the sync code, queues the caller's write delegate on
 * the UI dispatcher and leaves a named read-end event unsignaled. The
 * Create/Write/Read/ReleaseMemMemory methods share two fields that describe one mapped section,
 * and failures are reported through LastError and SyncErrorMessage rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Threading;

namespace fenvovo
{
    /// <summary>
    /// Holds the sync state for one owner window. OwnerWindowHandle must be set before any message,
    /// property or enumeration call, because each of those either passes it as wParam or targets
    /// it.
    /// </summary>
    public class SyncMng
    {
        // メッセージ
        public enum JRMessage
        {
            /// <summary>
            /// These values match SyncWindowMessage. The sending methods below use WM_APP plus an
            /// offset, not these members, so any renumbering must also be made in those
            /// expressions.
            /// </summary>
            WM_APP_SYNC_REQUEST = 0x8000,         // こちらから送信。同期要求
            WM_APP_SYNC_FINISH = 0x8001,          // こちらから送信。同期終了
            WM_APP_BEGIN_SYNC = 0x8002,           // 相手から受信。同期開始後のバッファ書き込み要求
            WM_APP_GET_LASTERROR = 0x8003,        // 相手へ送信。最終エラー取得
            WM_APP_GET_SYNC_CODE = 0x8004,        // 相手へ送信。同期コード取得
            WM_APP_GET_SYNC_STATUS = 0x8005,      // 相手へ送信。同期接続状態取得
            WM_APP_BEGIN_READ = 0x8006,           // 相手から受信。データ読込開始
        #region "追加"
            // WM_APPは0x8000～0xBFFF
        #endregion
        }

        // 相手から受信するメッセージ (the same numbers as JRMessage)
        public enum SyncWindowMessage
        {
            SyncStart = 0x8000,         // WM_APP + 0
            SyncEnd = 0x8001,           // WM_APP + 1
            SyncBegin = 0x8002,         // WM_APP + 2
            GetLastError = 0x8003,      // WM_APP + 3
            GetSyncCode = 0x8004,       // WM_APP + 4
            IsSync = 0x8005,            // WM_APP + 5
            WriteRequest = 0x8006,      // WM_APP + 6
        }

        // エラーコード
        [Flags]
        public enum VELNEDEXErrorCode
        {
            /// <summary>
            /// The low bits give the kind of failure and the high word gives the phase.
            /// SyncEndError (0x30000) equals SyncStartError | SyncWriteError, so a bit test for
            /// either of those also matches SyncEndError.
            /// </summary>
            NoError = 0,
            UnknownError = 0x1,
            NoDataError = 0x2,
            SyncStartError = 0x00010000,
            SyncWriteError = 0x00020000,
            SyncEndError = 0x00030000,
        }

        /// <summary>
        /// These are reply codes read from SendMessage results. AlreadyConnected is the all-ones
        /// 32-bit value: SyncStartRequest compares it as 4294967295, and ReceiveSyncStart returns
        /// it as -1.
        /// </summary>
        public enum JRCErrorCode : uint
        {
            NoError = 0,
            RestrictionSending = 1,
            NoData = 2,
            AlreadyConnected = 0xffffffff,
        }

        /// <summary>
        /// Base of the application message range. Requests are sent as WM_APP + 0 through WM_APP +
        /// 6.
        /// </summary>
        private const int WM_APP = 0x8000;

        // マルチプロセス同期用
        // PEventOpenAccess
        private const uint STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        private const uint SECTION_QUERY = 0x00000001;
        private const uint SECTION_MAP_WRITE = 0x00000002;
        private const uint SECTION_MAP_READ = 0x00000004;
        private const uint SECTION_MAP_EXECUTE = 0x00000008;
        private const uint SECTION_EXTEND_SIZE = 0x00000010;
        /// <summary>
        /// Combines to 0xF001F and reaches OpenFileMapping and MapViewOfFile through
        /// FILE_MAP_ALL_ACCESS.
        /// </summary>
        private const uint SECTION_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SECTION_QUERY | SECTION_MAP_WRITE | SECTION_MAP_READ | SECTION_MAP_EXECUTE | SECTION_EXTEND_SIZE);

        // MapMemOpenAccess
        private const uint FILE_MAP_ALL_ACCESS = SECTION_ALL_ACCESS;

        // MapMemAccess
        private const uint PAGE_READWRITE = 0x04;

        // PEventCreateAccess
        private const uint SYNCHRONIZE = 0x00100000;
        private const uint EVENT_MODIFY_STATE = 0x0002;
        private const uint EVENT_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | 0x0003);

        /// <summary>
        /// Passing this as the timeout makes WaitForEventObject block until the event is signaled.
        /// </summary>
        public const UInt32 WAIT_INFINITE = 0xFFFFFFFF;

        /// <summary>
        /// CreateMemMemory compares the last Win32 error with this value to detect an existing
        /// named section.
        /// </summary>
        private const int ERROR_ALREADY_EXISTS = 183;

        private Window m_ownerWindow;                   // 自窓

        private IntPtr _ownerWindowHandle = IntPtr.Zero;// 自分のウィンドウハンドル
        /// <summary>
        /// Set by SyncStartRequest and ReceiveSyncStart, and cleared by SyncEndRequest and
        /// ReceiveSyncFinish. Every later request to the partner goes to this handle.
        /// </summary>
        private IntPtr _targetWindowHandle = IntPtr.Zero;// 接続時に取得する前面のウィンドウハンドル

        /// <summary>
        /// True from a successful start (sent or received) until an end. While it is true,
        /// ReceiveSyncStart rejects another partner; while it is false, ReceiveSyncBegin refuses to
        /// run.
        /// </summary>
        private bool _isSync = false;
        /// <summary>
        /// Decimal text of an unsigned 32-bit value. ReceiveSyncStart parses it back to uint, and
        /// ReceiveSyncBegin puts it into the mutex name, so the mutex name changes with the code.
        /// </summary>
        private string _syncCode = String.Empty;
        private VELNEDEXErrorCode _lastError = VELNEDEXErrorCode.NoError;

        /// <summary>
        /// Set by CreateMutex and kept until DisposeMutex. The wait and release helpers do nothing
        /// while it is null.
        /// </summary>
        private Mutex m_Mutex;

        // JRC接続情報リスト
        private List<WindowInfo> _JRCWindows = new List<WindowInfo>();
        // JRC接続先ウィンドウハンドル取得用プロシージャ
        private delegate bool WNDENUMPROC(IntPtr hWnd, IntPtr lParam);

        // 接続先ウィンドウハンド取得用の窓プロパティ操作API
        [DllImport("user32.dll", EntryPoint = "SetProp")]
        static extern bool SetProp(IntPtr hWnd, StringBuilder lpString, IntPtr hData);
        [DllImport("user32.dll", EntryPoint = "GetProp")]
        static extern IntPtr GetProp(IntPtr hWnd, StringBuilder lpString);
        [DllImport("user32.dll", EntryPoint = "RemoveProp")]
        static extern IntPtr RemoveProp(IntPtr hWnd, StringBuilder lpString);

        // 窓プロパティ走査用
        [DllImport("user32", EntryPoint = "EnumWindows")]
        private static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, IntPtr lParam);
        [DllImport("user32", EntryPoint = "GetWindowText", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        // JRCとの通信用
        [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true)]
        private static extern uint SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        // 同期操作
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);
        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);
        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern bool SetEvent(IntPtr hHandle);
        [DllImport("Kernel32.dll", SetLastError = true)]
        static extern bool ResetEvent(IntPtr hHandle);

        /// <summary>
        /// WaitForSingleObject results as returned by WaitForEventObject. A failed wait
        /// (WAIT_FAILED, all bits set) comes back as -1, which has no member here.
        /// </summary>
        public enum WaitResult
        {
            WAIT_OBJECT_0 = (0),
            WAIT_ABANDONED = 0x0080,
            WAIT_TIMEOUT = (0x00000102),
        }

        [DllImport("kernel32", SetLastError = true, ExactSpelling = true)]
        static extern int WaitForSingleObject(IntPtr handle, uint milliseconds);

        // リソースマップファイル作成操作
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFileMapping(UIntPtr hFile, IntPtr lpFileMappingAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr OpenFileMapping(uint dwDesiredAccess, bool bInheritHandle, string lpName);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        static extern void CopyMemory(IntPtr Destination, IntPtr Source, uint Length);
        [DllImport("kernel32.dll")]
        static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);
        [DllImport("kernel32.dll")]
        static extern bool CloseHandle(IntPtr hObject);

        // 外部連携情報
        private IntPtr m_memMemoryHandle = IntPtr.Zero;		            // マッピングするメモリーへのハンドル
        /// <summary>
        /// Base address of the mapped view. WriteMemMemory copies into it, ReadMemMemory reads from
        /// it, and ReleaseMemMemory unmaps it and sets it back to zero.
        /// </summary>
        private IntPtr m_memAreaPointer = IntPtr.Zero;                  // メモリーのアドレスポインタ

        [DllImport("kernel32.dll")]
        static extern uint GetTickCount();

        /// <summary>
        /// Only the failure paths of SyncStartRequest and SendWriteRequest set this, and nothing
        /// clears it, so it is meaningful only right after one of those returns false.
        /// </summary>
        private String _syncErrorMsg = String.Empty;
        public String SyncErrorMessage
        {
            get { return _syncErrorMsg; }   //メッセージ取得 
        }


        /// <summary>
        /// The window is kept only for its Dispatcher, which ReceiveSyncBegin uses. The window
        /// handles are assigned separately through the properties.
        /// </summary>
        public SyncMng(Window owner)
        {
            m_ownerWindow = owner;       // 自分Windowを保持
        }

        public IntPtr OwnerWindowHandle
        {
            get { return _ownerWindowHandle; }
            set { _ownerWindowHandle = value; }
        }
        public IntPtr TargetWindowHandle
        {
            get { return _targetWindowHandle; }
            set { _targetWindowHandle = value; }
        }
        public Boolean IsSync
        {
            get { return _isSync; }
            set { _isSync = value; }
        }
        public string SyncCode
        {
            get { return _syncCode; }
            set { _syncCode = value; }
        }
        public VELNEDEXErrorCode LastError
        {
            get { return _lastError; }
            set { _lastError = value; }
        }

        // JRC取得用コールバック
        private bool setJRCWindow(IntPtr hWnd, IntPtr lParam)
        {
            // 窓エントリを取得
            string  JRCEntry = Properties.Resources.JRCEntry;
            StringBuilder entryString = new StringBuilder(JRCEntry);
            // EnumWindows calls this once per top-level window. A non-zero JRC property value is
            // the only test for a partner; the data behind that value is never read.
            IntPtr entryProp = GetProp(hWnd, entryString);

            // エントリあれば
            if (entryProp != IntPtr.Zero)
            {
                WindowInfo winfo = new WindowInfo();
                StringBuilder windowTitle = new StringBuilder(256);
                // ウィンドウ名称
                GetWindowText(hWnd, windowTitle, windowTitle.Capacity);
                winfo.WindowTitle = windowTitle.ToString();
                // ハンドル
                winfo.WindowHandle = hWnd;
                // 同期コード
                uint s = SendGetSyncCodeRequest(hWnd);
                // Reinterprets the unsigned reply bit for bit. A reply of 0xFFFFFFFF is stored as
                // -1, while any other reply, such as 12345, is stored unchanged as the unsigned
                // value.
                Int32 i = BitConverter.ToInt32(BitConverter.GetBytes(s), 0);
                if (i == -1)
                {
                    winfo.SyncCode = i;
                }
                else
                {
                    winfo.SyncCode = s;
                }
                // 同期状態
                winfo.IsConnect = SendGetSyncStatusRequest(hWnd);
                // リストに登録
                _JRCWindows.Add(winfo);

            }

            // Returning true keeps EnumWindows going, so every matching window is collected. Each
            // match costs two synchronous SendMessage round trips.
            return true;
        }
        /// <summary>
        /// Marks the owner window with the VELNEDEX property. The string memory is freed right
        /// after SetProp, so the stored value is only a non-zero marker and must never be read as a
        /// string.
        /// </summary>
        public void SetWindowProp()
        {
            string VELNEDEXEntry = Properties.Resources.VELNEDEXEntry;
            StringBuilder entryString = new StringBuilder(VELNEDEXEntry);
            IntPtr intPtr = Marshal.StringToHGlobalUni(VELNEDEXEntry);
            SetProp(this._ownerWindowHandle, entryString, intPtr);
            Marshal.FreeHGlobal(intPtr);
        }

        /// <summary>
        /// Removes the marker set by SetWindowProp and ignores the returned value.
        /// </summary>
        public void RemoveWindowProp()
        {
            string VELNEDEXEntry = Properties.Resources.VELNEDEXEntry;
            StringBuilder entryString = new StringBuilder(VELNEDEXEntry);
            RemoveProp(this._ownerWindowHandle, entryString);
        }

        /// <summary>
        /// Clears the list, then EnumWindows runs setJRCWindow for every top-level window before it
        /// returns. The same list object is returned each time, so a caller holding it will see it
        /// emptied and refilled by the next call.
        /// </summary>
        public List<WindowInfo> GetJRCWindows()
        {
            _JRCWindows.Clear();
            EnumWindows(new WNDENUMPROC(setJRCWindow), IntPtr.Zero);
            return _JRCWindows;
        }

        /// <summary>
        /// GetTickCount gives milliseconds since system start as a uint; after one hour the code
        /// would be "3600000". The value wraps after about 49.7 days, and ReceiveSyncStart later
        /// parses it back.
        /// </summary>
        public void CreateSyncCode()
        {
            _syncCode = GetTickCount().ToString(ParseInfo.Culture); ;
        }


        /// <summary>
        /// Creates a manual-reset event that starts unsignaled. If the name already exists, the
        /// existing event is opened with its current state and the call still returns true. The
        /// handle is not stored; the later calls reopen the event by name.
        /// </summary>
        public bool CreateEventObject(string eventName)
        {
            bool result = false;
            IntPtr createEvent = CreateEvent(IntPtr.Zero, true, false, eventName);
            if (createEvent != IntPtr.Zero)
            {
                result = true;
            }
            return result;
        }



        /// <summary>
        /// Opens the named event again and signals it. If no event with that name exists, nothing
        /// happens and no error is reported.
        /// </summary>
        public void SetEventObject(string eventName)
        {
            IntPtr intPtr = OpenEvent(SYNCHRONIZE | EVENT_MODIFY_STATE, false, eventName);
            if (intPtr != IntPtr.Zero)
            {
                SetEvent(intPtr);
            }
        }

        /// <summary>
        /// Uses the same lookup as SetEventObject but sets the event back to unsignaled.
        /// ReceiveSyncBegin calls it after creating the read-end event.
        /// </summary>
        public void ResetEventObject(string eventName)
        {
            IntPtr intPtr = OpenEvent(SYNCHRONIZE | EVENT_MODIFY_STATE, false, eventName);
            if (intPtr != IntPtr.Zero)
            {
                ResetEvent(intPtr);
            }
        }


        /// <summary>
        /// Opens the event by name and blocks for up to timeOut milliseconds, or with no limit for
        /// WAIT_INFINITE. Compare the result with WaitResult: 0 means signaled and 0x102 means
        /// timed out.
        /// </summary>
        public int WaitForEventObject(string eventName, UInt32 timeOut)
        {
            IntPtr intPtr = OpenEvent(SYNCHRONIZE | EVENT_MODIFY_STATE, false, eventName);

            int res = WaitForSingleObject(intPtr, timeOut);

            return res;
        }

        /// <summary>
        /// Sends WM_APP synchronously with the owner handle as wParam. A reply of 0 means failure,
        /// all ones means the target is already connected, and any other value is the partner's
        /// sync code.
        /// </summary>
        public bool SyncStartRequest(IntPtr targetHandle)
        {
            _lastError = VELNEDEXErrorCode.NoError;
            bool bResult = false;
            uint result = SendMessage(targetHandle, WM_APP, this._ownerWindowHandle, IntPtr.Zero);
            uint num = result;
            if (num == 0U)
            {
                _syncErrorMsg = Properties.Resources.MsgSelectSyncError;
                _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncStartError);
            }
            else if (num == 4294967295U)
            {
                // すでに他と接続中
                _syncErrorMsg = Properties.Resources.ErrorSyncStartByConnected;
            }
            else
            {
                // Only this branch records the partner; a reply of 987654 makes the sync code
                // "987654" and sets IsSync. The already-connected branch sets only the message and
                // leaves LastError at NoError.
                _targetWindowHandle = targetHandle;
                _syncCode = result.ToString(ParseInfo.Culture);
                // 同期状態にセット
                _isSync = true;
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// Sends a synchronous write request (WM_APP + 2) to the stored partner. Reply 0 means
        /// success, and replies 1 and 2 pick specific messages, with any other value giving the
        /// general write message. Every failure sets LastError to UnknownError | SyncWriteError.
        /// </summary>
        public bool SendWriteRequest()
        {
            _lastError = VELNEDEXErrorCode.NoError;
            bool recvResult = false;
            // SendMessage JRC:WmAppWrite
            uint num = SendMessage(_targetWindowHandle, WM_APP + 2, IntPtr.Zero, IntPtr.Zero);
            if (num == (uint)JRCErrorCode.NoError)
            {
                recvResult = true;
            }
            else
            {
                _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncWriteError);
                uint num2 = (uint)num;
                if (num2 == (uint) JRCErrorCode.RestrictionSending)
                {
                    _syncErrorMsg = Properties.Resources.ErrorWriteRequestByRestriction;
                }
                else if (num2 == (uint)JRCErrorCode.NoData)
                {
                    _syncErrorMsg = Properties.Resources.ErrorWriteRequestByNoData;
                }
                else
                {
                    _syncErrorMsg = Properties.Resources.ErrorWriteRequest;
                }
            }

            return recvResult;
        }

        /// <summary>
        /// Returns the partner's raw reply to WM_APP + 3 without interpreting or storing it.
        /// </summary>
        public uint SendGetLastErrorRequest()
        {
            // SendMessage JRC:WM_APP_GET_LASTERROR
            uint recvResult = SendMessage(_targetWindowHandle, WM_APP + 3, IntPtr.Zero, IntPtr.Zero);
            return recvResult;
        }
        /// <summary>
        /// Sends WM_APP + 4 with the owner handle as wParam and returns the raw reply; setJRCWindow
        /// handles an all-ones reply separately.
        /// </summary>
        public uint SendGetSyncCodeRequest(IntPtr targetHandle)
        {
            // SendMessage JRC:WM_APP_GET_SYNC_CODE
            uint recvResult = SendMessage(targetHandle, WM_APP + 4, _ownerWindowHandle, IntPtr.Zero);
            return recvResult;
        }
        /// <summary>
        /// Any non-zero reply to WM_APP + 5 counts as connected. Zero, including a send to a window
        /// that no longer exists, counts as not connected.
        /// </summary>
        public bool SendGetSyncStatusRequest(IntPtr targetHandle)
        {
            // SendMessage JRC:WM_APP_GET_SYNC_STATUS
            uint result = SendMessage(targetHandle, WM_APP + 5, _ownerWindowHandle, IntPtr.Zero);
            if (result != 0U)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Posts the end message without waiting, then clears the partner, sync code and IsSync
        /// whether or not the post worked. A failed post sets UnknownError | SyncStartError |
        /// SyncWriteError, which is 0x30001 and so includes SyncEndError's bits.
        /// </summary>
        public void SyncEndRequest()
        {
            _lastError = VELNEDEXErrorCode.NoError;
            // PostMessage JRC:WmAppEnd
            bool recvResult = PostMessage(_targetWindowHandle, WM_APP + 1, IntPtr.Zero, IntPtr.Zero);
            if (recvResult == false)
            {
                // 送信エラー
                _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncStartError | VELNEDEXErrorCode.SyncWriteError);
            }
            // JRC同期相手を解除
            _targetWindowHandle = IntPtr.Zero;
            _syncCode = String.Empty;
            // 同期状態を解除
            _isSync = false;

        }
        /// <summary>
        /// Asks the partner for its status synchronously before posting. A partner that answers 0
        /// gets no read message, and LastError becomes UnknownError.
        /// </summary>
        public Boolean SendReadRequest()
        {
            bool bResult = false;
            _lastError = VELNEDEXErrorCode.NoError;

            // JRC同期中か？
            Boolean IsConnect = false;
            IsConnect = SendGetSyncStatusRequest(_targetWindowHandle);
            if (IsConnect != true)
            {
                _lastError = VELNEDEXErrorCode.UnknownError; 
                return bResult;
            }

            bResult = SendReadRequest(_targetWindowHandle);

            return bResult;
        }

        /// <summary>
        /// Posts WM_APP + 6 to the given handle without checking status first, and returns only
        /// whether the post was queued. This overload does not reset LastError.
        /// </summary>
        public Boolean SendReadRequest(IntPtr targetHandle)
        {
            bool recvResult = false;
            // PostMessage JRC:WM_APP_BEGIN_READ
            recvResult = PostMessage(targetHandle, WM_APP + 6, IntPtr.Zero, IntPtr.Zero);
            if (recvResult == false)
            {
                // 送信エラー
                _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncStartError | VELNEDEXErrorCode.SyncWriteError);
            }
            return recvResult;
        }

        /// <summary>
        /// Handles an incoming start request. It returns -1 if already synced, and 0 if no sync
        /// code exists or the code will not parse. Otherwise it returns the sync code reinterpreted
        /// as a signed value, so "4000000000" returns -294967296.
        /// </summary>
        public IntPtr ReceiveSyncStart(IntPtr windowHandle)
        {
            _lastError = VELNEDEXErrorCode.NoError;
            // 既に接続中
            if (_isSync == true)
            {
                // ERROR_JRC_ALREADY_CONNECTED
                byte[] bytesResult = BitConverter.GetBytes((uint)JRCErrorCode.AlreadyConnected);
                int intResult = BitConverter.ToInt32(bytesResult, 0);
                return (IntPtr)intResult;
            }
            // CreateSyncCode, or the SyncCode setter, must run first. An empty code rejects the
            // start before any state changes.
            if (string.IsNullOrEmpty(this._syncCode))
            {
                _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncStartError);
                return IntPtr.Zero;
            }

            // 同期状態へ
            _isSync = true;
            // IsSync and the partner are set before parsing, so a parse failure below still leaves
            // this instance synced with windowHandle.
            _targetWindowHandle = windowHandle;

            int intResult2 = 0;
            // 返り値用同期コード変換
            try
            {
                // uint.Parse throws for text that is negative, above 4294967295 or not a number,
                // and the catch turns that into a zero result.
                uint num = uint.Parse(this._syncCode);
                byte[] bytesResult2 = BitConverter.GetBytes(num);
                intResult2 = BitConverter.ToInt32(bytesResult2, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine(String.Format("Error ConvertSyncCode. {0}", e));
                _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncStartError);
                return IntPtr.Zero;
            }
            // JRC接続成功
            return (IntPtr)intResult2;
        }

        /// <summary>
        /// Handles the partner's write request. It returns 1 if not synced. Otherwise it takes the
        /// mutex named from the sync code, queues writeProcess on the owner window's dispatcher,
        /// leaves the named read-end event unsignaled and returns 0.
        /// </summary>
        public IntPtr ReceiveSyncBegin(SyncWriteProcess writeProcess, string readEndEventName)
        {
            _lastError = VELNEDEXErrorCode.NoError;
            // 接続中ではない
            if (_isSync == false)
            {
                _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncWriteError);
                return (IntPtr)1;
            }

            // mutexオブジェクト
            string mutexname = String.Format(Properties.Resources.SyncMutexName, this._syncCode);
            this.CreateMutex(mutexname);
            // Blocks this thread until the mutex is free, and the mutex stays owned after the
            // method returns. ReleaseMutex must later run on this same thread, because only the
            // owning thread can release a Mutex.
            this.WaitOneMutex();

            // JRGのSyncWriteProcess処理を起動
            m_ownerWindow.Dispatcher.BeginInvoke(writeProcess, DispatcherPriority.Normal, null);

            // 読込終了通知イベント
            // 非signal状態
            this.CreateEventObject(readEndEventName);

            // Needed because CreateEventObject may open an existing event in its signaled state.
            // Resetting makes waiters block until SetEventObject is called for this round.
            this.ResetEventObject(readEndEventName);

            // BeginInvoke only queued writeProcess, so 0 is returned before it runs; it runs later
            // on the owner window's UI thread.
            return (IntPtr)0;
        }

        /// <summary>
        /// Ownership is not taken here, so WaitOneMutex must follow to acquire it.
        /// </summary>
        public bool CreateMutex(string mutexName)
        {
            bool bResult = false;
            // The mutex is kept whether this call created it or opened an existing one; the
            // result tells which.
            Mutex myMutex = new Mutex(false, mutexName, out bResult);
            this.m_Mutex = myMutex;
            return bResult;
        }

        /// <summary>
        /// Waits with no timeout. If the previous owner ended without releasing, WaitOne throws
        /// AbandonedMutexException.
        /// </summary>
        public void WaitOneMutex()
        {
            if (this.m_Mutex != null)
            {
                this.m_Mutex.WaitOne();
            }
        }
        /// <summary>
        /// Throws if the calling thread does not own the mutex, so call it only after WaitOneMutex
        /// has returned on that thread.
        /// </summary>
        public void ReleaseMutex()
        {
            if (this.m_Mutex != null)
            {
                this.m_Mutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// Disposes the mutex and clears the field, after which the wait and release helpers do
        /// nothing.
        /// </summary>
        public void DisposeMutex()
        {
            if (this.m_Mutex != null)
            {
                this.m_Mutex.Dispose();
                this.m_Mutex = null;
            }
        }


        /// <summary>
        /// Handles an end started by the partner. It clears IsSync and the partner but, unlike
        /// SyncEndRequest, keeps the sync code. When not synced, it returns false and sets all
        /// three error bits.
        /// </summary>
        public Boolean ReceiveSyncFinish()
        {
            _lastError = VELNEDEXErrorCode.NoError;
            // 既に接続済み
            if (_isSync == true)
            {
                // 同期状態解除
                _isSync = false;
                _targetWindowHandle = IntPtr.Zero;
                return true;
            }
            _lastError = (VELNEDEXErrorCode.UnknownError | VELNEDEXErrorCode.SyncStartError | VELNEDEXErrorCode.SyncWriteError);
            return false;
        }

        // リソースマップファイル作成(書込)
        public bool CreateMemMemory(string memoryName, long memorySize)
        {
            try
            {
                // A size of 0 means a 1024-byte section. Any other size is split into high and low
                // 32-bit halves, so 5000000000 gives sizeHi 1 and sizeLo 705032704.
                UInt32 sizeHi = 0;
                UInt32 sizeLo = 1024;
                if (memorySize != 0)
                {
                    long bit32 = 0x100000000;
                    sizeHi = (uint)(memorySize / bit32);
                    sizeLo = (uint)(memorySize % bit32);
                }

                // An all-ones handle value (INVALID_HANDLE_VALUE) backs the mapping with the paging
                // file instead of a disk file.
                m_memMemoryHandle = CreateFileMapping(UIntPtr.MaxValue, IntPtr.Zero,
                    PAGE_READWRITE, sizeHi, sizeLo, memoryName);
                if (m_memMemoryHandle == IntPtr.Zero)
                {
                    Console.WriteLine(String.Format("Error CreateMemMemory. {0}", Marshal.GetLastWin32Error()));
                    return false;
                }
                // A size of 0 here maps the whole section from offset 0. The view is kept in
                // m_memAreaPointer for WriteMemMemory.
                m_memAreaPointer = MapViewOfFile(m_memMemoryHandle, FILE_MAP_ALL_ACCESS, 0, 0, 0);

                int errorCode = Marshal.GetLastWin32Error();
                // Returns false when the last Win32 error is 183. The handle and view fields are
                // still set on this path, so ReleaseMemMemory is still needed.
                if (errorCode == ERROR_ALREADY_EXISTS)
                {
                    Console.WriteLine(String.Format("Error CreateMemMemory. Already Exist."));
                    return false;
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(String.Format("Error CreateMemMemory. {0}", e));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unmaps the view before closing the section handle and zeroes each field, so calling it
        /// again does nothing.
        /// </summary>
        public void ReleaseMemMemory()
        {
            if (m_memAreaPointer != IntPtr.Zero)
            {
                UnmapViewOfFile(m_memAreaPointer);
                m_memAreaPointer = IntPtr.Zero;
            }
            if (m_memMemoryHandle != IntPtr.Zero)
            {
                CloseHandle(m_memMemoryHandle);
                m_memMemoryHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Opens the named section, maps it and reads UTF-16 text up to the first zero character.
        /// The finally block releases through the shared fields, so this instance holds no mapping
        /// afterwards.
        /// </summary>
        public string ReadMemMemory(string memMemoryName)
        {
            try
            {
                m_memMemoryHandle = OpenFileMapping(FILE_MAP_ALL_ACCESS, false, memMemoryName);
                m_memAreaPointer = MapViewOfFile(m_memMemoryHandle, FILE_MAP_ALL_ACCESS, 0, 0, 0);

                return Marshal.PtrToStringUni(m_memAreaPointer);
            }
            finally
            {
                ReleaseMemMemory();
            }
        }

        /// <summary>
        /// Copies writeText's UTF-16 bytes into the current view without a terminating zero; "abc"
        /// copies 6 bytes. Reading works because a new paging-file section starts zero-filled.
        /// CreateMemMemory must have succeeded first.
        /// </summary>
        public bool WriteMemMemory(string writeText)
        {
            IntPtr writeStringHandle = IntPtr.Zero;
            try
            {
                long byteCount = Encoding.Unicode.GetByteCount(writeText);

                // StringToHGlobalUni makes an unmanaged copy to pass to RtlMoveMemory. The finally
                // block frees that copy on both success and failure.
                writeStringHandle = Marshal.StringToHGlobalUni(writeText);
                CopyMemory(m_memAreaPointer, writeStringHandle, (uint)byteCount);
            }
            catch (Exception e)
            {
                Console.WriteLine(String.Format("Error WriteMemMemory. {0}", e));
                return false;
            }
            finally
            {
                // 書き込んだらStringHandle解放
                if (writeStringHandle != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(writeStringHandle);
                }

            }

            return true;
        }
    }
}
