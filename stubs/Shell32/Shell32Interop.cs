// Stand-in for the Shell32 COM interop assembly ("Microsoft Shell Controls And Automation"), which
// no package registry serves: only the members the file helpers call. The objects come from the
// late-bound Shell.Application object; each interface is a dispatch interface, so its members
// are reached by name through IDispatch and Windows' own shell does the work.
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folder
    {
        FolderItem ParseName(string bName);

        string GetDetailsOf(object vItem, int iColumn);
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FolderItem
    {
        string Type { get; }

        object GetLink { get; }

        bool IsFolder { get; }

        string Path { get; }
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ShellLinkObject
    {
        FolderItem Target { get; }
    }
}
