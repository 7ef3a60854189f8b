using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using NAudio.CoreAudioApi;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// The default speaker (render, multimedia role) and microphone (capture, communications role):
    /// their volume and mute, and the Core Audio device callbacks. While registered, a change of the
    /// microphone's mute or volume, or of the default microphone, raises "microphone" (1 on, 0 off
    /// or none) through SystemPropertyChangedRiser, and each new audio session on the speaker raises
    /// AudioSessionCreated. A call that finds no device logs the error and returns false or 0.
    /// </summary>
    public static class CoreAudioWrapper
    {
        private static readonly string ClassName = "CoreAudioWrapper";

        private static readonly object _sLock = new object();

        private static MMDeviceEnumerator _enumerator;
        private static IMMDeviceEnumerator _notifyEnumerator;
        private static NotificationClientImplementation _notificationClient;
        private static MMDevice _loopbackDevice;
        private static MMDevice _captureDevice;
        private static string _defaultMicId;

        private static MMDeviceEnumerator Enumerator
        {
            get
            {
                lock (_sLock)
                {
                    return _enumerator ?? (_enumerator = new MMDeviceEnumerator());
                }
            }
        }

        #region notification

        /// <summary>
        /// Registers the device callbacks and starts following the default speaker and microphone.
        /// True once registered, also when it already was.
        /// </summary>
        public static bool RegisterCoreAudioNotify()
        {
            Logger.Instance.Info(ClassName, "RegisterCoreAudioNotify", "Begin");
            bool result = false;
            try
            {
                // Core Audio sends session notifications only to a registration made on an MTA
                // thread, which the thread pool's are.
                result = Task.Run(() => RegisterPrivate()).Result;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "RegisterCoreAudioNotify", "Exception={0}", ex.InnerException?.Message ?? ex.Message);
            }
            Logger.Instance.Info(ClassName, "RegisterCoreAudioNotify", "End, result={0}", result);
            return result;
        }

        private static bool RegisterPrivate()
        {
            lock (_sLock)
            {
                if (_notificationClient != null)
                {
                    return true;
                }

                var notifyEnumerator = (IMMDeviceEnumerator)new MMDeviceEnumeratorComObject();
                var client = new NotificationClientImplementation();
                int hr = notifyEnumerator.RegisterEndpointNotificationCallback(client);
                if (hr != 0)
                {
                    Logger.Instance.Error(ClassName, "RegisterCoreAudioNotify", "RegisterEndpointNotificationCallback hr=0x{0:X8}", hr);
                    Marshal.ReleaseComObject(notifyEnumerator);
                    return false;
                }
                _notifyEnumerator = notifyEnumerator;
                _notificationClient = client;
            }

            BindLoopbackDevice();
            BindCaptureDevice();
            return true;
        }

        public static void UnregisterCoreAudioNotify()
        {
            Logger.Instance.Info(ClassName, "UnregisterCoreAudioNotify", "Begin");
            try
            {
                lock (_sLock)
                {
                    if (_notificationClient != null)
                    {
                        _notifyEnumerator.UnregisterEndpointNotificationCallback(_notificationClient);
                        Marshal.ReleaseComObject(_notifyEnumerator);
                        _notifyEnumerator = null;
                        _notificationClient = null;
                    }
                    ReleaseLoopbackDevice();
                    ReleaseCaptureDevice();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "UnregisterCoreAudioNotify", "Exception={0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "UnregisterCoreAudioNotify", "End");
        }

        /// <summary>
        /// role is "default_speakerdevice" or "default_micdevice"; id is null when no such device is
        /// left.
        /// </summary>
        public static void DefaultDeviceChangeHandleProc(string deviceId, string role)
        {
            Logger.Instance.Info(ClassName, "DefaultDeviceChangeHandleProc", "role={0}, id={1}", role, deviceId);
            if (role == "default_micdevice")
            {
                _defaultMicId = deviceId;
            }
        }

        /// <summary>
        /// Follows the new default speaker. The work leaves the callback's thread, on which Core
        /// Audio must not be waited for.
        /// </summary>
        public static void UpdateLoopbackEndpointVolumeDevice()
        {
            Task.Run(() => BindLoopbackDevice());
        }

        /// <summary>
        /// Follows the new default microphone and reports its state.
        /// </summary>
        public static void UpdateCaptureEndpointVolumeDevice()
        {
            Task.Run(() => BindCaptureDevice());
        }

        public static void DeviceChangeHandleProc(string deviceId, bool isDeviceAdded)
        {
            Logger.Instance.Info(ClassName, "DeviceChangeHandleProc", "id={0}, added={1}", deviceId, isDeviceAdded);
        }

        /// <summary>
        /// A default microphone that is disabled or unplugged turns the microphone off, and one that
        /// comes back on is followed again.
        /// </summary>
        public static void DeviceStatusChangeHandleProc(string deviceId, DeviceState newState)
        {
            Logger.Instance.Info(ClassName, "DeviceStatusChangeHandleProc", "id={0}, state={1}", deviceId, newState);
            if (deviceId != null && deviceId == _defaultMicId)
            {
                UpdateCaptureEndpointVolumeDevice();
            }
        }

        private static void BindLoopbackDevice()
        {
            lock (_sLock)
            {
                ReleaseLoopbackDevice();
                if (_notificationClient == null)
                {
                    return;
                }
                try
                {
                    if (Enumerator.HasDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia))
                    {
                        _loopbackDevice = Enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                        _loopbackDevice.AudioSessionManager.OnSessionCreated += OnSessionCreated;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, "BindLoopbackDevice", "Exception={0}", ex.Message);
                }
            }
        }

        private static void BindCaptureDevice()
        {
            lock (_sLock)
            {
                ReleaseCaptureDevice();
                if (_notificationClient == null)
                {
                    return;
                }
                try
                {
                    if (Enumerator.HasDefaultAudioEndpoint(DataFlow.Capture, Role.Communications))
                    {
                        _captureDevice = Enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Communications);
                        _defaultMicId = _captureDevice.ID;
                        _captureDevice.AudioEndpointVolume.OnVolumeNotification += OnCaptureVolumeNotification;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, "BindCaptureDevice", "Exception={0}", ex.Message);
                }
            }
            RaiseMicrophoneChanged(IsMicAvailable() && !GetMicMute() ? 1 : 0);
        }

        private static void ReleaseLoopbackDevice()
        {
            if (_loopbackDevice != null)
            {
                _loopbackDevice.AudioSessionManager.OnSessionCreated -= OnSessionCreated;
                _loopbackDevice.Dispose();
                _loopbackDevice = null;
            }
        }

        private static void ReleaseCaptureDevice()
        {
            if (_captureDevice != null)
            {
                _captureDevice.AudioEndpointVolume.OnVolumeNotification -= OnCaptureVolumeNotification;
                _captureDevice.Dispose();
                _captureDevice = null;
            }
        }

        private static void OnCaptureVolumeNotification(AudioVolumeNotificationData data)
        {
            RaiseMicrophoneChanged(data.Muted ? 0 : 1);
        }

        private static void RaiseMicrophoneChanged(int value)
        {
            SystemPropertyChangedRiser.SystemPropertyChangedEvent?.Invoke("microphone", value);
        }

        private static void OnSessionCreated(object sender, NAudio.CoreAudioApi.Interfaces.IAudioSessionControl newSession)
        {
            try
            {
                var session = new AudioSessionControl(newSession);
                SystemPropertyChangedRiser.AudioSessionCreated?.Invoke(session.GetSessionIdentifier, (AudioSessionState)(int)session.State);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OnSessionCreated", "Exception={0}", ex.Message);
            }
        }

        #endregion

        #region volume and mute

        public static bool IsMicAvailable()
        {
            return HasDefaultDevice(DataFlow.Capture, Role.Communications);
        }

        public static bool IsSpeakerAvailable()
        {
            return HasDefaultDevice(DataFlow.Render, Role.Multimedia);
        }

        /// <summary>
        /// The speaker's master volume, 0 to 100.
        /// </summary>
        public static int GetVolume()
        {
            return WithDefaultDevice(DataFlow.Render, Role.Multimedia, "GetVolume", 0,
                device => (int)Math.Round(device.AudioEndpointVolume.MasterVolumeLevelScalar * 100));
        }

        public static void SetVolume(int volume)
        {
            WithDefaultDevice(DataFlow.Render, Role.Multimedia, "SetVolume", false, device =>
            {
                device.AudioEndpointVolume.MasterVolumeLevelScalar = Math.Max(0, Math.Min(100, volume)) / 100f;
                return true;
            });
        }

        public static bool GetMute()
        {
            return WithDefaultDevice(DataFlow.Render, Role.Multimedia, "GetMute", false, device => device.AudioEndpointVolume.Mute);
        }

        public static void SetMute(bool mute)
        {
            WithDefaultDevice(DataFlow.Render, Role.Multimedia, "SetMute", false, device => device.AudioEndpointVolume.Mute = mute);
        }

        public static bool GetMicMute()
        {
            return WithDefaultDevice(DataFlow.Capture, Role.Communications, "GetMicMute", false, device => device.AudioEndpointVolume.Mute);
        }

        public static void SetMicMute(bool mute)
        {
            WithDefaultDevice(DataFlow.Capture, Role.Communications, "SetMicMute", false, device => device.AudioEndpointVolume.Mute = mute);
        }

        private static bool HasDefaultDevice(DataFlow flow, Role role)
        {
            try
            {
                return Enumerator.HasDefaultAudioEndpoint(flow, role);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "HasDefaultDevice", "{0}, Exception={1}", flow, ex.Message);
            }
            return false;
        }

        private static T WithDefaultDevice<T>(DataFlow flow, Role role, string method, T fallback, Func<MMDevice, T> action)
        {
            try
            {
                using (MMDevice device = Enumerator.GetDefaultAudioEndpoint(flow, role))
                {
                    return action(device);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, method, "Exception={0}", ex.Message);
            }
            return fallback;
        }

        #endregion
    }
}
