// Stand-in for the cloud speech engine of the voice client (Evritra.Voice.VoiceEngine), which is not
// in the repository and whose server cannot be reached: the engine never authorizes (no
// VoiceAssistantPropertyChanged, so the speech features stay unavailable), messages the speech
// service sends it are dropped, and a reconnect fails.
using Evritra.Voice.Common;
using System;
using System.Collections.Generic;

namespace Evritra.Voice.VoiceEngine
{
    public enum EngineEventType
    {
        RefreshToken,
        VoiceAssistantPropertyChanged,
        VoiceAssistantMessage
    }

    public class EngineEventArgs : EventArgs
    {
        public EngineEventType Type { get; set; }

        /// <summary>
        /// VsiProperty for VoiceAssistantPropertyChanged, ServiceMessage for VoiceAssistantMessage.
        /// </summary>
        public object Args { get; set; }
    }

    /// <summary>
    /// What the engine reports once it is authorized.
    /// </summary>
    public class VsiProperty
    {
        public LanguagesConfigData VoiceToTextConfig { get; set; }

        public List<KeyValuePair<string, string>> TranscribeField { get; set; }

        public string AuthToken { get; set; }

        public string EvritraID { get; set; }
    }

    public class VoiceEngineController
    {
        private static readonly VoiceEngineController _sInstance = new VoiceEngineController();

        public static VoiceEngineController Instance
        {
            get { return _sInstance; }
        }

        public event EventHandler<EngineEventArgs> EngineEvent;

        public void Initial(bool enabled, string language, string endpoint)
        {
            Logger.Instance.Info("VoiceEngineController", "Initial", "enabled={0}, language={1}, endpoint={2}; no engine to connect", enabled, language, endpoint);
        }

        public void Unintial()
        {
        }

        public void HandleEvritraIDChangedEvent(EvritraIDData data, string command)
        {
            Logger.Instance.Info("VoiceEngineController", "HandleEvritraIDChangedEvent", "command={0}", command);
        }

        public void HandleClientMessage(ClientMessage message)
        {
            Logger.Instance.Info("VoiceEngineController", "HandleClientMessage", "Dropped {0}/{1}: no engine", message?.Msg, message?.Command);
        }
    }

    public enum CUIEngineStatus
    {
        Inactive,
        Active
    }

    public class VoiceRecognizeController
    {
        private static readonly VoiceRecognizeController _sInstance = new VoiceRecognizeController();

        public static VoiceRecognizeController Instance
        {
            get { return _sInstance; }
        }

        public CUIEngineStatus CuiEngineStatus { get; private set; } = CUIEngineStatus.Inactive;

        public void TranscribeStop()
        {
        }

        /// <summary>
        /// No server to authorize against, so the connection always fails.
        /// </summary>
        public bool AuthAndConnectCui(bool force, string reason)
        {
            return false;
        }
    }
}
