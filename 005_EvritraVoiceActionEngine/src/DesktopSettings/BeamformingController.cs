/*
 * Translates between the microphone beamforming codes read and written through NativeWrapper and
 * the BeamformingMode enum. GetMicBeamforming maps the raw codes 1, 3 and 13 to Normal,
 * OnlyMyVoice and Multiple, and TrySetMicBeamforming maps them back the same way. Every failure is
 * logged rather than thrown. Reads that fail come back as Unknown, and writes that fail come back
 * as false. GetMicBeamformingCapability builds on the read, so any read failure also counts as no
 * capability.
 */
using Evritra.Voice.Common;
using System;
using Windows.Foundation;
using Windows.Media.Audio;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    public static class BeamformingController
    {
        #region Constants
        /// <summary>
        /// Passed as the source name to every Logger call in this class.
        /// </summary>
        private static readonly string ClassName = "BeamformingController";
        #endregion

        /// <summary>
        /// Beamforming Mode
        /// </summary>
        public enum BeamformingMode
        {
            /// <summary>
            /// Unknown is never sent to the native layer; reads return it to signal failure.
            /// </summary>
            Unknown = 0,
            Normal = 1,
            OnlyMyVoice = 2,
            Multiple = 3,
        }

        #region Public Methods

        /// <summary>
        /// Returns bool value determining if device has beamforming capability
        /// </summary>
        /// <returns></returns>
        public static bool GetMicBeamformingCapability()
        {
            // A null, unrecognized or throwing read also reports false here, not only a device
            // without beamforming.
            return GetMicBeamforming() != BeamformingMode.Unknown;
        }

        /// <summary>
        /// Get the current beamforming status of microphone
        /// </summary>
        /// <returns></returns>
        public static BeamformingMode GetMicBeamforming()
        {
            try
            {
                var result = NativeWrapper.GetMicBeamforming();
                // A null result skips the switch and reaches the Unknown return without a warning
                // being logged.
                if (result != null)
                {
                    // These codes must stay in step with the ones TrySetMicBeamforming writes, or
                    // a written mode would read back as Unknown.
                    switch (result)
                    {
                        case 1u:
                            return BeamformingMode.Normal;
                        case 3u:
                            return BeamformingMode.OnlyMyVoice;
                        case 13u:
                            return BeamformingMode.Multiple;
                        default:
                            Logger.Instance.Warn(ClassName, "GetMicBeamforming", $"Unexpected beamforming value: {result}");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetMicBeamforming", "Exception: " + ex.Message);
            }

            // Reached on a null result, an unexpected code, or an exception.
            return BeamformingMode.Unknown;
        }

        /// <summary>
        /// Sets the beamforming status of microphone
        /// </summary>
        /// <param name="targetMode">BeamformingMode</param>
        /// <returns>returns true if Set action is completed successfully else false</returns>
        public static bool TrySetMicBeamforming(BeamformingMode targetMode)
        {
            try
            {
                bool result = false;
                // Unknown, or any undefined enum value, falls to default and returns false without
                // calling the native layer.
                switch (targetMode)
                {
                    case BeamformingMode.Normal:
                        result = NativeWrapper.SetMicBeamforming(1u);
                        break;
                    case BeamformingMode.OnlyMyVoice:
                        result = NativeWrapper.SetMicBeamforming(3u);
                        break;
                    case BeamformingMode.Multiple:
                        result = NativeWrapper.SetMicBeamforming(13u);
                        break;
                    default:
                        break;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "TrySetMicBeamforming", "Exception: " + ex.Message);
                return false;
            }
        }
        #endregion
    }
}
