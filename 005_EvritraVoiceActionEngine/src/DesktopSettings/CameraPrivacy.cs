/*
 * Turns the privacy control of the camera built into the lid on or off, and reads it back, through
 * a DirectShow camera-control interface obtained from a Media Foundation device source. Each
 * public method opens the camera through NativeHelper.GetIntegratedCameraControl, makes one Get or
 * Set of the privacy property, and releases the control through ReleaseCameraControl before it
 * looks at the result. No state is kept between calls, so every call opens and closes the camera
 * again. Opening takes these steps: a WinRT query picks the first video capture device whose
 * enclosure is in the lid, a Media Foundation attribute store narrows device enumeration to that
 * device's symbolic link, and the first source found is activated and queried for
 * IAMCameraControl. NativeHelper logs each failure and returns null, which the public methods turn
 * into false, null or a log entry.
 */
using Evritra.Voice.Common;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Media.Capture;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public partial class CameraPrivacy
    {
        /// <summary>
        /// Source tag passed to every log call in the outer class; NativeHelper has its own tag.
        /// </summary>
        const string className = "CameraPrivacy";

        /// <summary>
        /// Writes the privacy property with flags 0: true sends 1 and false sends 0. Nothing is
        /// returned, so a missing camera and a failed Set both end only in an error log, and
        /// callers cannot tell them from success.
        /// </summary>
        public static void SetCameraPrivacy(bool enable)
        {
            var result = NativeHelper.GetIntegratedCameraControl();
            // Null means either no in-lid camera was found or a step of opening it failed; in both
            // cases there is nothing to release.
            if (result == null)
            {
                Logger.Instance.Error(className, "SetCameraPrivacy", "Error setting camera privacy: no camera device");
                return;
            }
            var hresult = result.Set(NativeHelper.KSPROPERTY_CAMERACONTROL_PRIVACY, enable ? 1 : 0 /*1 = private, 0 normal*/, 0);
            // Released before the result is checked, so the camera is closed on both the
            // success and the failure path.
            NativeHelper.ReleaseCameraControl(result);
            // Only an HRESULT of exactly 0 counts as success; any other value, including positive
            // success codes, is logged as an error.
            if (hresult == 0)
            {
                Logger.Instance.Info(className, "SetCameraPrivacy", "Successfully set camera privacy");
            }
            else
            {
                Logger.Instance.Error(className, "SetCameraPrivacy", $"Error setting camera privacy: {hresult}");
            }
        }

        /// <summary>
        /// Has three outcomes: true when the property reads exactly 1, false when it reads any
        /// other value or when no camera could be opened, and null when Get returns a nonzero
        /// HRESULT. A false result therefore does not prove that a camera exists.
        /// </summary>
        public static bool? GetCameraPrivacyStatus()
        {
            var result = NativeHelper.GetIntegratedCameraControl();
            if (result == null)
            {
                Logger.Instance.Error(className, "GetCameraPrivacyStatus", "Error setting camera privacy: no camera device");
                return false;
            }
            var value = -1;
            var flags = 0;
            var hresult = result.Get(NativeHelper.KSPROPERTY_CAMERACONTROL_PRIVACY, out value, out flags);
            NativeHelper.ReleaseCameraControl(result);
            if (hresult != 0)
            {
                Logger.Instance.Error(className, "GetCameraPrivacyStatus", $"Error getting camera privacy: {hresult}");
                return null;
            }
            // Only the value 1 means private. A read of 0, or of any other number such as 2, gives
            // false.
            return value == 1;
        }

        /// <summary>
        /// Treats the camera as supporting privacy when a read of the property succeeds; the value
        /// and flags that were read are discarded. Returns false both when no camera opens and when
        /// Get fails.
        /// </summary>
        public static bool GetCameraPrivacyCapability()
        {
            var result = NativeHelper.GetIntegratedCameraControl();
            if (result == null)
            {
                Logger.Instance.Error(className, "GetCameraPrivacyCapability", "Error setting camera privacy: no camera device");
                return false;
            }
            var value = -1;
            var flags = 0;
            var hresult = result.Get(NativeHelper.KSPROPERTY_CAMERACONTROL_PRIVACY, out value, out flags);
            NativeHelper.ReleaseCameraControl(result);

            if (hresult != 0)
            {
                return false;
            }

            return true;
        }

        private partial class NativeHelper
        {
            private static readonly string className = "CameraPrivacy.NativeHelper";
            /// <summary>
            /// Passed by ref to Marshal.QueryInterface, which needs a variable, so it is a static
            /// field rather than a constant.
            /// </summary>
            private static Guid GUID_IAMCameraControl = new Guid("c6e13370-30ac-11d0-a18c-00a0c9118956");
            private static Guid GUID_IMFMediaSource = new Guid("279a808d-aec7-40c8-9c6b-a6b492c78a66");
            private static Guid GUID_IMFAttributes = new Guid("2cd2d921-c447-44a7-a13c-4adabfc247e3");
            private static Guid GUID_IMFActivate = new Guid("7FEE9E9A-4A89-47a6-899C-B6A53A70FB67");
            /// <summary>
            /// Key and value given to SetGUID so that device enumeration returns only video capture
            /// sources.
            /// </summary>
            private static Guid MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE = new Guid(0xc60ac5fe, 0x252a, 0x478f, 0xa0, 0xef, 0xbc, 0x8f, 0xa5, 0xf7, 0xca, 0xd3);
            private static Guid MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_GUID = new Guid(0x8ac3587a, 0x4ae7, 0x42d8, 0x99, 0xe0, 0x0a, 0x60, 0x13, 0xee, 0xf9, 0x0f);
            /// <summary>
            /// Key whose value is set to the WinRT device Id, so that enumeration narrows to that
            /// one camera.
            /// </summary>
            private static Guid MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_SYMBOLIC_LINK = new Guid(0x58f0aad8, 0x22bf, 0x4f8a, 0xbb, 0x3d, 0xd2, 0xc4, 0x97, 0x8c, 0x6e, 0x2f);
            private static Guid MF_DEVSOURCE_ATTRIBUTE_FRIENDLY_NAME = new Guid(0x60d0e559, 0x52f8, 0x4fa2, 0xbb, 0xce, 0xac, 0xdb, 0x34, 0xa8, 0xec, 0x01);

            /// <summary>
            /// Property id passed to IAMCameraControl.Get and Set for the privacy control; the
            /// outer class uses it as well.
            /// </summary>
            public const int KSPROPERTY_CAMERACONTROL_PRIVACY = 0x8;

            private const string IID_IAMCameraControl = "c6e13370-30ac-11d0-a18c-00a0c9118956";
            private const string IID_IMFMediaSource = "279a808d-aec7-40c8-9c6b-a6b492c78a66";
            private const string IID_IMFAttributes = "2cd2d921-c447-44a7-a13c-4adabfc247e3";
            private const string IID_IMFActivate = "7FEE9E9A-4A89-47a6-899C-B6A53A70FB67";

            /// <summary>
            /// The search-path attribute makes the loader look for the library only in the system
            /// directory.
            /// </summary>
            [DllImport("Mfplat.dll")]
            [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
            private static extern int MFCreateAttributes(ref IntPtr pMFAttributes, UInt32 cInitialSize);

            /// <summary>
            /// The marshaler builds the managed array of activation objects and takes its length
            /// from the third parameter.
            /// </summary>
            [DllImport("Mf.dll")]
            [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
            private static extern int MFEnumDeviceSources(IMFAttributes attributes, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), Out] out IMFActivate[] SourceActivate, out uint SourceActivateLength);

            /// <summary>
            /// Opens the camera control of the capture device whose symbolic link equals deviceId.
            /// Every failure is logged and turned into null, and exceptions are caught as well. On
            /// success the caller owns the returned object and must pass it to
            /// ReleaseCameraControl.
            /// </summary>
            public static IAMCameraControl GetCameraControl(string deviceId)
            {
                IMFActivate[] devices = null;
                IAMCameraControl camera = null;
                try
                {
                    var p = IntPtr.Zero;
                    // The initial size of 2 matches the two attributes set below.
                    var result = MFCreateAttributes(ref p, 2);
                    IMFAttributes attributes;
                    if (result != 0 || (attributes = Marshal.GetObjectForIUnknown(p) as IMFAttributes) == null)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to create attributes: {result}");
                        return null;
                    }

                    result = attributes.SetGUID(MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE, MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_GUID);
                    if (result != 0)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to set source type attribute: {result}");
                        return null;
                    }

                    result = attributes.SetString(MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_SYMBOLIC_LINK, deviceId);
                    if (result != 0)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to set source type attribute: {result}");
                        return null;
                    }

                    // The returned count is not read; the checks below use the array length.
                    result = MFEnumDeviceSources(attributes, out devices, out var count);
                    if (result != 0)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to enumerate cameras: {result}");
                        return null;
                    }
                    if (devices == null || devices.Length == 0)
                    {
                        Logger.Instance.Warn(className, "GetCameraControl", $"Failed to get find any camera devices...");
                        return null;
                    }
                    // When more than one source matches, only a warning is written; the first
                    // source is used, and the others are only released in the finally block.
                    if (devices.Length > 1)
                    {
                        Logger.Instance.Warn(className, "GetCameraControl", $"Too many camera devices detected! Going with first one anyway...");
                    }

                    // The activation object creates the media source and keeps a hold on it, which
                    // is why ShutdownObject on the same activation object can close the source in
                    // the finally block.
                    result = devices[0].ActivateObject(GUID_IMFMediaSource, out var activatedObject);
                    if (result != 0 || activatedObject == null)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to activate camera: {result}");
                        return null;
                    }

                    var source = activatedObject as IMFMediaSource;
                    if (source == null)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Activated object is not right type!");
                        return null;
                    }
                    // GetIUnknownForObject returns a pointer that carries its own reference; the
                    // Release right after QueryInterface drops it whether or not the query
                    // succeeded.
                    var sourcePointer = Marshal.GetIUnknownForObject(source);
                    if (sourcePointer == IntPtr.Zero)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to get media source interface");
                        return null;
                    }
                    // On success QueryInterface returns a pointer that carries a reference of its
                    // own.
                    result = Marshal.QueryInterface(sourcePointer, ref GUID_IAMCameraControl, out var cameraPointer);
                    Marshal.Release(sourcePointer);
                    if (result != 0)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to get camera control interface: {result}");
                        return null;
                    }
                    if (cameraPointer == IntPtr.Zero)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to get camera control interface");
                        return null;
                    }
                    // The runtime wrapper takes its own reference, so the Release that follows
                    // drops the one from QueryInterface and leaves the wrapper as the only owner.
                    var cameraObj = Marshal.GetObjectForIUnknown(cameraPointer);
                    Marshal.Release(cameraPointer);
                    if (cameraObj == null)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to get camera control object");
                        return null;
                    }
                    // A non-null camera here is what tells the finally block not to shut down the
                    // source, because the source must stay open for the caller.
                    camera = cameraObj as IAMCameraControl;
                    if (camera == null)
                    {
                        Logger.Instance.Error(className, "GetCameraControl", $"Unable to get camera control object");
                        return null;
                    }
                    return camera;
                }
                catch (Exception e)
                {
                    // Any exception from an interop call ends here as a logged message and a null
                    // result; the finally block still runs.
                    Logger.Instance.Error(className, "GetCameraControl", "Exception trying to get camera: " + e.Message);
                    return null;
                }
                finally
                {
                    // The activation objects are released on every path. The source that the first
                    // one activated is shut down here unless its camera control is handed out;
                    // ReleaseCameraControl shuts that one down.
                    if (devices != null && devices.Length > 0)
                    {
                        if (camera == null)
                        {
                            devices[0].ShutdownObject();
                        }
                        foreach (var device in devices)
                        {
                            Marshal.ReleaseComObject(device);
                        }
                    }
                }
            }

            /// <summary>
            /// Blocks the calling thread until the WinRT enumeration completes. The enumeration
            /// runs through Task.Run, so its continuation does not depend on the caller's context.
            /// Returns the Id of the first device whose enclosure location says it is in the lid,
            /// or null when there is none.
            /// </summary>
            private static string GetIntegratedCameraDeviceId()
            {
                var devitices = Task.Run(async () => await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture));
                devitices.Wait();
                // Devices that report no enclosure location are skipped, as are devices that are
                // not in the lid.
                var inLid = devitices.Result.Where(d => d.EnclosureLocation != null && d.EnclosureLocation.InLid);
                return inLid.FirstOrDefault()?.Id;
            }

            /// <summary>
            /// Finds the in-lid camera and opens its camera control. Returns null if either step
            /// fails. The caller owns the returned COM object and must release it through
            /// ReleaseCameraControl.
            /// </summary>
            public static IAMCameraControl GetIntegratedCameraControl()
            {
                // The WinRT device Id is passed on as the Media Foundation symbolic link for
                // GetCameraControl.
                return GetCameraControl(GetIntegratedCameraDeviceId());
            }

            /// <summary>
            /// Shuts down the media source behind the camera control, which closes the camera, and
            /// releases the control.
            /// </summary>
            public static void ReleaseCameraControl(IAMCameraControl camera)
            {
                (camera as IMFMediaSource)?.Shutdown();
                Marshal.ReleaseComObject(camera);
            }

            /// <summary>
            /// PreserveSig makes each method return its HRESULT as an int instead of throwing;
            /// callers compare the result with 0.
            /// </summary>
            [ComImport, Guid("c6e13370-30ac-11d0-a18c-00a0c9118956"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            public interface IAMCameraControl
            {
                [PreserveSig]
                int GetRange(int Property, out int min, out int max, out int step, out int defaultValue, out int capabilityFlags);

                [PreserveSig]
                int Set(int Property, int lValue, int Flags);

                [PreserveSig]
                int Get(int Property, out int lValue, out int Flags);

            }

            /// <summary>
            /// The methods are bound by their position in the vtable, not by name. Each NotImp
            /// entry holds one slot, so GetAllocatedString is the 11th method after IUnknown's,
            /// SetGUID the 22nd and SetString the 23rd. Adding, removing or reordering any entry
            /// would make calls land on the wrong native method.
            /// </summary>
            [ComImport, Guid("2cd2d921-c447-44a7-a13c-4adabfc247e3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            public interface IMFAttributes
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
                void NotImp10();

                [PreserveSig]
                int GetAllocatedString([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidKey,
                    out string pwszValue, int cchBufSize, out int pcchLength);

                [PreserveSig]
                void NotImp12();
                [PreserveSig]
                void NotImp13();
                [PreserveSig]
                void NotImp14();
                [PreserveSig]
                void NotImp15();
                [PreserveSig]
                void NotImp16();
                [PreserveSig]
                void NotImp17();
                [PreserveSig]
                void NotImp18();
                [PreserveSig]
                void NotImp19();
                [PreserveSig]
                void NotImp20();
                [PreserveSig]
                void NotImp21();

                [PreserveSig]
                int SetGUID([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidKey,
                    [In, MarshalAs(UnmanagedType.LPStruct)] Guid guidValue);

                [PreserveSig]
                int SetString([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidKey,
                    [In, MarshalAs(UnmanagedType.LPWStr)] string wszValue);

                [PreserveSig]
                void NotImp24();
                [PreserveSig]
                void NotImp25();
                [PreserveSig]
                void NotImp26();
                [PreserveSig]
                void NotImp27();
                [PreserveSig]
                void NotImp28();
                [PreserveSig]
                void NotImp29();
                [PreserveSig]
                void NotImp30();
            }

            /// <summary>
            /// Repeats the same 30 attribute slots first, so that ActivateObject, ShutdownObject
            /// and DetachObject land in slots 31 to 33. Only this class uses it.
            /// </summary>
            [ComImport, Guid("7FEE9E9A-4A89-47a6-899C-B6A53A70FB67"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            interface IMFActivate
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
                void NotImp10();
                [PreserveSig]
                int GetAllocatedString([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidKey,
                    out string pwszValue, int cchBufSize, out int pcchLength);
                [PreserveSig]
                void NotImp12();
                [PreserveSig]
                void NotImp13();
                [PreserveSig]
                void NotImp14();
                [PreserveSig]
                void NotImp15();
                [PreserveSig]
                void NotImp16();
                [PreserveSig]
                void NotImp17();
                [PreserveSig]
                void NotImp18();
                [PreserveSig]
                void NotImp19();
                [PreserveSig]
                void NotImp20();
                [PreserveSig]
                void NotImp21();

                [PreserveSig]
                int SetGUID([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidKey,
                    [In, MarshalAs(UnmanagedType.LPStruct)] Guid guidValue);

                [PreserveSig]
                int SetString([In, MarshalAs(UnmanagedType.LPStruct)] Guid guidKey,
                    [In, MarshalAs(UnmanagedType.LPWStr)] string wszValue);

                [PreserveSig]
                void NotImp24();
                [PreserveSig]
                void NotImp25();
                [PreserveSig]
                void NotImp26();
                [PreserveSig]
                void NotImp27();
                [PreserveSig]
                void NotImp28();
                [PreserveSig]
                void NotImp29();
                [PreserveSig]
                void NotImp30();

                /// <summary>
                /// Creates the object for riid and returns it as an interface; GetCameraControl
                /// asks for the media source here and casts the result.
                /// </summary>
                [PreserveSig]
                int ActivateObject([In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);
                [PreserveSig]
                int ShutdownObject();
                [PreserveSig]
                int DetachObject();
            }
        }


    }
}
