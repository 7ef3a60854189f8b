/*
 * Registers and unregisters Core Audio change notifications through CoreAudioWrapper, with
 * IsRegistered guarding against repeated calls. The volume, microphone and speaker notifiers
 * inherit this behavior unchanged and differ only in PropertyName. The manager can therefore look
 * each one up by its own name, while all of them make the same wrapper calls.
 */
using System;
using Evritra.Voice.Common;

namespace Evritra.Voice.ActionEngine
{
    class CoreAudioNotifier : SystemPropertyChangedNotifier
    {
        private static readonly string ClassName = "CoreAudioNotifier";

        public override string PropertyName => "CoreAudio";
        public override bool Register()
        {
            try
            {
                if (IsRegistered)
                {
                    return true;
                }

                // The flag takes the wrapper's result, so a false return leaves the notifier
                // unregistered and a later Register tries again.
                IsRegistered = CoreAudioWrapper.RegisterCoreAudioNotify();
                return IsRegistered;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "Register", "Exception={0}", ex.Message);
            }

            IsRegistered = false;
            return false;
        }

        public override void Unregister()
        {
            try
            {
                if (!IsRegistered)
                {
                    return;
                }

                CoreAudioWrapper.UnregisterCoreAudioNotify();
                // Cleared only after the wrapper call returns; if that call throws, the flag stays
                // true.
                IsRegistered = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "Unregister", "Exception={0}", ex.Message);
            }
        }
    }

    class VolumeChangedNotifier : CoreAudioNotifier
    {
        public override string PropertyName => "VolumeValue";
    }

    class MicrophoneChangedNotifier : CoreAudioNotifier
    {
        public override string PropertyName => "MicrophoneOnOff";
    }

    class SpeakerChangedNotifier : CoreAudioNotifier
    {
        public override string PropertyName => "SpeakerOnOff";
    }
}
