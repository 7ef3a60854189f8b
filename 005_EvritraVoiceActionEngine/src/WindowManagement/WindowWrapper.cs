using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Evritra.Voice.ActionEngine.WindowManagement
{
    /// <summary>
    /// A desktop window: its handle, window class and, for app windows, the AppUserModelId that
    /// names the app (e.g. the Settings app's), read when the wrapper is made.
    /// </summary>
    public class WindowWrapper
    {
        #region Native
        [StructLayout(LayoutKind.Sequential)]
        private struct PROPERTYKEY
        {
            public Guid fmtid;
            public uint pid;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROPVARIANT
        {
            public ushort vt;
            public ushort reserved1;
            public ushort reserved2;
            public ushort reserved3;
            /// <summary>
            /// Four ushorts and two pointers give 16 bytes on 32-bit and 24 on 64-bit, the native
            /// PROPVARIANT size. For VT_LPWSTR the first pointer holds the string.
            /// </summary>
            public IntPtr value;
            public IntPtr value2;
        }

        /// <summary>
        /// COM calls go by vtable slot, so these methods must stay in this order. Only the leading
        /// methods are declared, and anything added must follow them in native order.
        /// </summary>
        [ComImport, Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPropertyStore
        {
            void GetCount(out uint cProps);
            void GetAt(uint iProp, out PROPERTYKEY pkey);
            void GetValue(ref PROPERTYKEY key, out PROPVARIANT pv);
        }

        private const ushort VT_LPWSTR = 31;

        /// <summary>
        /// PKEY_AppUserModel_ID.
        /// </summary>
        private static PROPERTYKEY AppUserModelIdKey = new PROPERTYKEY { fmtid = new Guid("9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3"), pid = 5 };

        [DllImport("shell32.dll")]
        private static extern int SHGetPropertyStoreForWindow(IntPtr hwnd, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out IPropertyStore propertyStore);

        [DllImport("ole32.dll")]
        private static extern int PropVariantClear(ref PROPVARIANT pvar);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        #endregion

        public IntPtr WindowHandle { get; }

        public string WindowClassName { get; }

        /// <summary>
        /// Null when the window carries no AppUserModelId.
        /// </summary>
        public string AppUserModeId { get; }

        internal WindowWrapper(IntPtr hwnd)
        {
            WindowHandle = hwnd;
            var className = new StringBuilder(256);
            // A window class name is at most 256 characters. GetClassName returns 0 on failure,
            // which gives null.
            WindowClassName = GetClassName(hwnd, className, className.Capacity) > 0 ? className.ToString() : null;
            AppUserModeId = ReadAppUserModelId(hwnd);
        }

        /// <summary>
        /// False when the window has no title or is gone.
        /// </summary>
        public bool TryGetWindowText(out string windowText)
        {
            windowText = null;
            // The length is 0 both for an empty title and for a handle that is no longer valid.
            int length = GetWindowTextLength(WindowHandle);
            if (length <= 0)
            {
                return false;
            }

            // One more character for the terminating null.
            var text = new StringBuilder(length + 1);
            if (GetWindowText(WindowHandle, text, text.Capacity) <= 0)
            {
                return false;
            }
            windowText = text.ToString();
            return true;
        }

        private static string ReadAppUserModelId(IntPtr hwnd)
        {
            Guid iid = typeof(IPropertyStore).GUID;
            // A nonzero HRESULT or a null store means no id can be read.
            if (SHGetPropertyStoreForWindow(hwnd, ref iid, out IPropertyStore store) != 0 || store == null)
            {
                return null;
            }

            try
            {
                store.GetValue(ref AppUserModelIdKey, out PROPVARIANT value);
                // Only string values are read. A value of any other type, including an empty one,
                // gives null.
                string id = value.vt == VT_LPWSTR ? Marshal.PtrToStringUni(value.value) : null;
                // PtrToStringUni has already copied the string, so clearing can free the native
                // memory.
                PropVariantClear(ref value);
                return id;
            }
            catch (COMException)
            {
                return null;
            }
            finally
            {
                // Released in finally, so the store is freed even when GetValue throws.
                Marshal.ReleaseComObject(store);
            }
        }
    }
}
