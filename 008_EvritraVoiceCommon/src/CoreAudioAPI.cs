/*
 * Holds interop helpers for Core Audio: interface IIDs, a WAVEFORMATEX layout, generic Marshal
 * wrappers, and a device notification client. The notification client forwards endpoint events to
 * static CoreAudioWrapper handlers. A default-device change is tagged "default_speakerdevice" for
 * render and "default_micdevice" for capture, and may also refresh an endpoint-volume object.
 */
using System;
using System.Runtime.InteropServices;

namespace Evritra.Voice.Common
{
    public class IIDs
    {
        public IIDs()
        {
            
        }
        /// <summary>
        /// Each IID is read from the Guid attribute on the interface type, so it always matches the
        /// interop declaration.
        /// </summary>
        public static Guid IID_IAudioClient = typeof(IAudioClient).GUID;
        public static Guid IID_IAudioCaptureClient = typeof(IAudioCaptureClient).GUID;
        public static Guid IID_ISimpleAudioVolume = typeof(ISimpleAudioVolume).GUID;
        public static Guid IID_IAudioEndpointVolume = typeof(IAudioEndpointVolume).GUID;
        public static Guid IID_IAudioSessionManager2 = typeof(IAudioSessionManager2).GUID;
    }

    /// <summary>
    /// Pack = 2 gives the native 18-byte layout: offsets 0, 2, 4, 8, 12, 14 and 16 for the seven
    /// fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct WAVEFORMATEX
    {
        public ushort wFormatTag { get; set; }
        public ushort nChannels { get; set; }
        public uint nSamplesPerSec { get; set; }
        public uint nAvgBytesPerSec { get; set; }
        public ushort nBlockAlign { get; set; }
        public ushort wBitsPerSample { get; set; }
        public ushort cbSize { get; set; }
    }

    public static class MarshalHelpers
    {
        public static int SizeOf<T>()
        {
            return Marshal.SizeOf(typeof(T));
        }
        public static IntPtr OffsetOf<T>(string fieldName)
        {
            return Marshal.OffsetOf(typeof(T), fieldName);
        }
        public static T PtrToStructure<T>(IntPtr pointer)
        {
            return (T)Marshal.PtrToStructure(pointer, typeof(T));
        }
        /// <summary>
        /// Memory comes from AllocHGlobal, and the caller must release it with Marshal.FreeHGlobal.
        /// fDeleteOld is false because the fresh block holds no earlier structure to clean up.
        /// </summary>
        public static IntPtr StructureToPtr<T>(T obj)
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(obj));
            Marshal.StructureToPtr(obj, ptr, fDeleteOld: false);
            return ptr;
        }
    }
    /// <summary>
    /// Implementation of all COM callbacks required for IMMNotificationClient.
    /// </summary>
    class NotificationClientImplementation : IMMNotificationClient
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public NotificationClientImplementation()
        {
            // Major version 6 is Vista, so any earlier Windows is rejected at construction.
            if (Environment.OSVersion.Version.Major < 6)
            {
                throw new NotSupportedException("This functionality is only supported on Windows Vista or newer.");
            }
        }
        public void OnDefaultDeviceChanged(EDataFlow dataFlow, ERole deviceRole, String defaultDeviceId)
        {
            if (dataFlow == EDataFlow.eRender)// render mean playback device
            {
                CoreAudioWrapper.DefaultDeviceChangeHandleProc(defaultDeviceId, "default_speakerdevice");
                // to update loopback IAudioEndPointVolume
                if (deviceRole == ERole.eMultimedia)
                {
                    // Only a change to the multimedia role refreshes the loopback volume object.
                    // Console and communications changes for render still pass through the handler
                    // above.
                    CoreAudioWrapper.UpdateLoopbackEndpointVolumeDevice();
                }
            }
            else if (dataFlow == EDataFlow.eCapture)// manipulate capture device
            {
                CoreAudioWrapper.DefaultDeviceChangeHandleProc(defaultDeviceId, "default_micdevice");
                // update capture IAudioEndPointVolume
                if (deviceRole == ERole.eCommunications)
                {
                    // Only the communications role refreshes the capture volume object; other
                    // capture role changes just go through the handler above.
                    CoreAudioWrapper.UpdateCaptureEndpointVolumeDevice();
                }
            } 
        }

        /// <summary>
        /// Property changes are ignored.
        /// </summary>
        public void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey)
        {
        }
        public void OnDeviceAdded(string deviceId)
        {
            CoreAudioWrapper.DeviceChangeHandleProc(deviceId, isDeviceAdded: true);
        }
        public void OnDeviceRemoved(string deviceId)
        {
            CoreAudioWrapper.DeviceChangeHandleProc(deviceId, isDeviceAdded: false);
        }
        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            Console.WriteLine("OnDeviceStateChanged\n Device Id -->{0} : Device State {1}", deviceId, newState);
            // Additions, removals and state changes all go to CoreAudioWrapper with the device id;
            // additions and removals are told apart by isDeviceAdded.
            CoreAudioWrapper.DeviceStatusChangeHandleProc(deviceId, newState);
        }
    }
}
