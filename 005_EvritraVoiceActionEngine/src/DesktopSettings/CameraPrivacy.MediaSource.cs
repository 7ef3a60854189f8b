using System.Runtime.InteropServices;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public partial class CameraPrivacy
    {
        private partial class NativeHelper
        {
            /// <summary>
            /// The Media Foundation media source. No member is called: an activated camera is only
            /// checked to be one before its camera control is queried.
            /// </summary>
            [ComImport, Guid(IID_IMFMediaSource), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            private interface IMFMediaSource
            {
            }
        }
    }
}
