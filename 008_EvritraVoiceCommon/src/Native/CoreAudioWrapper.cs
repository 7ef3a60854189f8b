namespace Evritra.Voice.Common
{
    /// <summary>
    /// TODO(008): the default speaker and microphone: volume, mute and device-change callbacks.
    /// </summary>
    public static class CoreAudioWrapper
    {
        public static bool RegisterCoreAudioNotify() { return false; }
        public static void UnregisterCoreAudioNotify() { }
        public static bool IsMicAvailable() { return false; }
        public static bool IsSpeakerAvailable() { return false; }
        public static int GetVolume() { return 0; }
        public static void SetVolume(int volume) { }
        public static bool GetMute() { return false; }
        public static void SetMute(bool mute) { }
        public static bool GetMicMute() { return false; }
        public static void SetMicMute(bool mute) { }
        public static void DefaultDeviceChangeHandleProc(string deviceId, string role) { }
        public static void UpdateLoopbackEndpointVolumeDevice() { }
        public static void UpdateCaptureEndpointVolumeDevice() { }
        public static void DeviceChangeHandleProc(string deviceId, bool isDeviceAdded) { }
        public static void DeviceStatusChangeHandleProc(string deviceId, DeviceState newState) { }
    }
}
