namespace Evritra.Voice.Common
{
    public enum InputSourceType
    {
        Invalid,
        Record,
        Speech,
        RecordSpeech,
    }

    public class TranslationRequestData
    {
        public InputSourceType Source { get; set; }
        public string FromLanguage { get; set; }
        public string ToLanguage { get; set; }
        public string SaveingPathName { get; set; }
        public string CaptureDeviceName { get; set; }
        public string RenderDeviceName { get; set; }
    }

    public class SubtitleRequestData
    {
        public InputSourceType Source { get; set; }
        public string FromLanguage { get; set; }
        public string ToLanguage { get; set; }
        public string SaveingPathName { get; set; }
        public string CaptureDeviceName { get; set; }
        public string RenderDeviceName { get; set; }
    }

    public class VoiceInputRequestData
    {
        public string FromLanguage { get; set; }
        public string ToLanguage { get; set; }
    }

    public class SetAudioDeviceInUseRequestData
    {
        public VoiceSourceType InputType { get; set; }
        public string AudioDeviceName { get; set; }
    }

    public class LanguageInfo
    {
        public string FromLanguage { get; set; }
        public string ToLanguage { get; set; }
    }
}
