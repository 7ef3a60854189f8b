using System;

namespace Evritra.Voice.Common
{
    public enum EngineTranslationStatus
    {
        Start,
        Data,
        Stop,
        Error,
        VolumeLevel,
        Warning,
    }

    public enum EngineSubtitleStatus
    {
        Start,
        Data,
        Stop,
        Error,
        VolumeLevel,
        Warning,
    }

    public enum EngineVoiceInputStatus
    {
        Start,
        Data,
        Stop,
        Error,
        VolumeLevel,
        Warning,
    }

    /// <summary>
    /// One recognized (and translated) piece of speech as the engine reports it.
    /// </summary>
    public class TranscribeResultData
    {
        public string SentenceId { get; set; }
        public string SequenceID { get; set; }
        public string SourceText { get; set; }
        public string TargetText { get; set; }
        public string SourceLang { get; set; }
        public string Targetlang { get; set; }
        public string SpeakerId { get; set; }
        public string DislodId { get; set; }
        public bool IsNew { get; set; }
        public bool IsEnd { get; set; }
        public DateTime? CurrentTime { get; set; }
        public TimeSpan? CurrentOffset { get; set; }
    }

    public class TranslationStatusContent
    {
        public EngineTranslationStatus Status { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMsg { get; set; }
        public int Intensity { get; set; }
        public TranscribeResultData Data { get; set; }
    }

    public class SubtitleStatusContent
    {
        public EngineSubtitleStatus Status { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMsg { get; set; }
        public int Intensity { get; set; }
        public TranscribeResultData Data { get; set; }
    }

    public class VoiceInputStatusContent
    {
        public EngineVoiceInputStatus Status { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMsg { get; set; }
        public int Intensity { get; set; }
        public TranscribeResultData Data { get; set; }
    }
}
