using System;

namespace Evritra.Voice.Common
{
    public enum SpeechServiceEventType
    {
        Started,
        StatusChanged,
        StartFailed,
        StopStarted,
        Stopped,
        ResultReceived,
        SoundIntensity,
        Warning,
        TranslationFailed,
        SubtitleStarted,
        SubtitleStatusChanged,
        SubtitleStartFailed,
        SubtitleStopStarted,
        SubtitleStopped,
        SubtitleResultReceived,
        SubtitleSoundIntensity,
        SubtitleWarning,
        SubtitleFailed,
        VoiceinputStarted,
        VoiceinputStatusChanged,
        VoiceinputStartFailed,
        VoiceinputStopStarted,
        VoiceinputStopped,
        VoiceinputResultReceived,
        VoiceinputSoundIntensity,
        VoiceinputWarning,
        VoiceinputFailed,
    }

    /// <summary>
    /// The state of one speech feature. The speech services set IsStarting, Initialized,
    /// IsStopping and Stopped; their callers test StatusRunning/Running and StatusStopping, which
    /// are the same values under the other names.
    /// </summary>
    public enum SpeechServiceStatus
    {
        StatusUninitial = 0,
        IsStarting,
        Initialized,
        IsStopping,
        Stopped,
        Error,
        StatusRunning = Initialized,
        Running = Initialized,
        StatusStopping = IsStopping,
    }

    /// <summary>
    /// The audio source of a speech feature. The view models write NONE, SPEAKER and BOTH; the
    /// speech service reads Microphone, Speaker and Both.
    /// </summary>
    public enum VoiceSourceType
    {
        NONE = 0,
        Microphone = 1,
        Speaker = 2,
        Both = 3,
        SPEAKER = Speaker,
        BOTH = Both,
    }

    /// <summary>
    /// What the speech service reports of one feature: the event, the feature's status and, for
    /// results, the recognized sentence.
    /// </summary>
    public class ServiceSpeechEventArgs : EventArgs
    {
        public SpeechServiceEventType Type { get; set; }
        public SpeechServiceStatus Status { get; set; }
        public string ErrorMsg { get; set; }
        public string ErrorCode { get; set; }
        public int BalValue { get; set; }
        public int SoundIntensity { get; set; }
        public string SentenceId { get; set; }
        public string SequenceID { get; set; }
        public bool IsNewSentence { get; set; }
        public bool IsEnd { get; set; }
        public string SourceText { get; set; }
        public string TargetText { get; set; }
        public string SourceLang { get; set; }
        public string TargetLang { get; set; }
        public ServiceMessage Data { get; set; }
    }

    public class ServiceTranslationEventArgs : ServiceSpeechEventArgs
    {
        public DateTime? CurrentTime { get; set; }
        public TimeSpan? CurrentOffset { get; set; }
        public string SpeakerId { get; set; }
        public string DislodId { get; set; }
    }

    public class ServiceSubtitleEventArgs : ServiceSpeechEventArgs
    {
        public DateTime? CurrentTime { get; set; }
        public TimeSpan? CurrentOffset { get; set; }
    }

    public class ServiceVoiceinputEventArgs : ServiceSpeechEventArgs
    {
    }
}
