using System;


using Evritra.Voice.Common;
using Evritra.Voice.Localization.Skills;

namespace Evritra.Voice.ActionEngine.DesktopSettings {
    /// <summary>
    /// Thin wrappers over CoreAudioWrapper for the default microphone and playback device.
    /// </summary>
    public static class AudioDevices {
        public static bool IsMicAvailable() => CoreAudioWrapper.IsMicAvailable();
        public static bool IsSpeakerAvailable() => CoreAudioWrapper.IsSpeakerAvailable();

        public static int GetPlaybackDeviceVolume() => CoreAudioWrapper.GetVolume();

        /// <summary>
        /// Turning the microphone on means unmuting it, so the flag is inverted.
        /// </summary>
        public static void MicrophoneToggle(bool microphoneOn) {
            CoreAudioWrapper.SetMicMute(!microphoneOn);
        }
        /// <summary>
        /// Reports off when no microphone is available, whatever its mute state.
        /// </summary>
        public static bool GetMicrophoneOn() {
            if (CoreAudioWrapper.IsMicAvailable() && !CoreAudioWrapper.GetMicMute()) {
                return true;
            } else {
                return false;
            }
        }

        public static void SetPlaybackDeviceMute(bool toMute) {
            CoreAudioWrapper.SetMute(toMute);
        }

        /// <summary>
        /// Reports off when no speaker is available.
        /// </summary>
        public static bool GetPlaybackDeviceOn() {
            if (CoreAudioWrapper.IsSpeakerAvailable() && !CoreAudioWrapper.GetMute()) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Accepts 0 to 100 inclusive and throws ArgumentException outside that range. Zero mutes
        /// the device and any other value unmutes it. The volume is then set in both cases, so 0
        /// gives a muted device at level 0.
        /// </summary>
        public static void SetPlaybackDeviceVolume(int value) {
            if (value > 100 || value < 0) {
                throw new ArgumentException(
                    string.Format("volume {0} must be between 0 and 100", value)
                );
            }

            if (value == 0) {
                /* we are not handling setting this to value 0. Windows 10 build 1909 OS - max and min sliders do only adjust volume. 
                 * Seems volume 0 will be handled as mute.
                 */
                CoreAudioWrapper.SetMute(true);
            } else {
                /* For all other values besides 0, Windows will simultaneously unMute and setVolume */
                CoreAudioWrapper.SetMute(false);
            }

            CoreAudioWrapper.SetVolume(value);
        }
    }
}
