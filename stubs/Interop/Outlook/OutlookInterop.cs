// Stand-in for the Outlook COM interop assembly (Microsoft.Office.Interop.Outlook), which no
// package registry serves: only the members the client calls. On Windows the real Outlook COM
// object behind these interfaces does the work; without Outlook the caller falls back to mailto.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
    }

    [ComImport, Guid("00063001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application
    {
        [DispId(266)]
        object CreateItem(OlItemType ItemType);
    }

    [ComImport, Guid("00063034-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface MailItem
    {
        [DispId(3588)]
        string To { get; set; }
        [DispId(37120)]
        string Body { get; set; }
        [DispId(3587)]
        string CC { get; set; }
        [DispId(55)]
        string Subject { get; set; }
        [DispId(61606)]
        void Display(object Modal = null);
    }
}
