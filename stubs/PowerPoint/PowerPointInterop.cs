// Stand-in for the PowerPoint COM interop assembly (Microsoft.Office.Interop.PowerPoint), which no
// package registry serves: only the members the PowerPoint controller calls and the application
// events it subscribes. Each interface is a dispatch interface, so its members are reached by
// name through IDispatch on the running PowerPoint, which does the work.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal static class Dispatch
    {
        /// <summary>
        /// Every interface below carries this IID, which is IDispatch's own, unlike the PowerPoint
        /// interop assembly, where each interface has its own IID; casting a PowerPoint object to
        /// any of these interfaces therefore asks it only for IDispatch, and each member is bound
        /// by name when it is called.
        /// </summary>
        public const string Iid = "00020400-0000-0000-C000-000000000046";
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application
    {
        void Activate();
        void Quit();
        DocumentWindow ActiveWindow { get; }
        Presentation ActivePresentation { get; }
        Presentations Presentations { get; }
        SlideShowWindows SlideShowWindows { get; }
        DocumentWindows Windows { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Presentation
    {
        string FullName { get; }
        Slides Slides { get; }
        SlideShowSettings SlideShowSettings { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Presentations
    {
        int Count { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface SlideShowSettings
    {
        void Run();
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface SlideShowWindow
    {
        int HWND { get; }
        Presentation Presentation { get; }
        SlideShowView View { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface SlideShowWindows
    {
        int Count { get; }
        SlideShowWindow this[int index] { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface SlideShowView
    {
        int CurrentShowPosition { get; }
        Slide Slide { get; }
        void Exit();
        void Next();
        void Previous();
        void GotoSlide(int Index, MsoTriState ResetSlide);
        Player Player(int ShapeId);
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Slide
    {
        int SlideIndex { get; }
        Shapes Shapes { get; }
        void Select();
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Slides
    {
        int Count { get; }
        Slide this[int index] { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Shape
    {
        int Id { get; }
        string Name { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Shapes
    {
        int Count { get; }
        Shape this[int index] { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Player
    {
        void Play();
        void Pause();
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DocumentWindow
    {
        Presentation Presentation { get; }
        Selection Selection { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DocumentWindows
    {
        int Count { get; }
        DocumentWindow this[int index] { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Selection
    {
        SlideRange SlideRange { get; }
    }

    [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface SlideRange
    {
        int SlideNumber { get; }
    }

    public delegate void PresentationEventHandler(Presentation Pres);

    public delegate void SlideShowWindowEventHandler(SlideShowWindow Wn);

    /// <summary>
    /// Connects handlers to the application's events ("AfterPresentationOpen", "SlideShowBegin",
    /// ...). The event interface and each event's DISPID are looked up by name in PowerPoint's own
    /// type library, among the connection points the application offers.
    /// </summary>
    public static class ApplicationEvents
    {
        /// <summary>
        /// The interop assembly's Application exposes these as C# events, but this stub's
        /// Application has no event members: a handler is joined by event name through
        /// ComEventsHelper, using the IID and DISPID that FindEvent looks up.
        /// </summary>
        public static void Add(Application application, string eventName, Delegate handler)
        {
            (Guid iid, int dispId) = FindEvent(application, eventName);
            ComEventsHelper.Combine(application, iid, dispId, handler);
        }

        private static (Guid, int) FindEvent(object application, string eventName)
        {
            ((ITypeInfoSource)application).GetTypeInfo(0, 0, out ITypeInfo typeInfo);
            typeInfo.GetContainingTypeLib(out ITypeLib typeLib, out _);
            ((IConnectionPointContainer)application).EnumConnectionPoints(out IEnumConnectionPoints points);
            var point = new IConnectionPoint[1];
            while (points.Next(1, point, IntPtr.Zero) == 0)
            {
                point[0].GetConnectionInterface(out Guid iid);
                try
                {
                    typeLib.GetTypeInfoOfGuid(ref iid, out ITypeInfo eventInfo);
                    var ids = new int[1];
                    eventInfo.GetIDsOfNames(new[] { eventName }, 1, ids);
                    return (iid, ids[0]);
                }
                catch (COMException)
                {
                    // This connection point's interface has no such event: try the next one.
                }
            }
            throw new ArgumentException("PowerPoint has no application event " + eventName, nameof(eventName));
        }

        /// <summary>
        /// The first members of IDispatch, for the type information of the application object.
        /// </summary>
        [ComImport, Guid(Dispatch.Iid), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITypeInfoSource
        {
            void GetTypeInfoCount(out uint count);
            void GetTypeInfo(uint index, int lcid, out ITypeInfo typeInfo);
        }
    }
}
