using System.Runtime.InteropServices;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public partial class CameraPrivacy
    {
        private partial class NativeHelper
        {
            /// <summary>
            /// The Media Foundation media source: an activated camera is checked to be one before its
            /// camera control is queried, and shut down once the control is done with. The
            /// placeholders hold the vtable slots before Shutdown (the four event-generator methods,
            /// then GetCharacteristics, CreatePresentationDescriptor, Start, Stop and Pause).
            /// </summary>
            [ComImport, Guid(IID_IMFMediaSource), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            private interface IMFMediaSource
            {
                [PreserveSig]
                void NotImp1();
                [PreserveSig]
                void NotImp2();
                [PreserveSig]
                void NotImp3();
                [PreserveSig]
                void NotImp4();
                [PreserveSig]
                void NotImp5();
                [PreserveSig]
                void NotImp6();
                [PreserveSig]
                void NotImp7();
                [PreserveSig]
                void NotImp8();
                [PreserveSig]
                void NotImp9();
                [PreserveSig]
                int Shutdown();
            }
        }
    }
}
