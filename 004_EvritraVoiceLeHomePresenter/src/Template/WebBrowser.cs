/*
 * Declares a COM event sink for a browser NavigateError event and a delegate for handling it.
 */
using System;
using System.Runtime.InteropServices;

namespace Evritra.Voice.LeHomePresenter.Template
{
    [
        ComImport,
        Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"),
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
        TypeLibType(TypeLibTypeFlags.FHidden)
    ]
    public interface DWebBrowserEvents2
    {
        /// <summary>
        /// Calls arrive through IDispatch by this id; cancel is passed both ways, so a handler's
        /// value returns to the caller.
        /// </summary>
        [DispId(271)]

        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp,
            [In] ref object URL, [In] ref object frame,
            [In] ref object statusCode, [In, Out] ref bool cancel);
    }

    public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);
}
