using System;
using System.Runtime.InteropServices;

namespace Evritra.Voice.IAP.IAP
{
    /// <summary>
    /// The shell's IInitializeWithWindow: gives a WinRT object that shows UI, such as the Store
    /// context, the window that owns its dialogs.
    /// </summary>
    [ComImport]
    [Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IInitializeWithWindow
    {
        void Initialize(IntPtr hwnd);
    }
}
