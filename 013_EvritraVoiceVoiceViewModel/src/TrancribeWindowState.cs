namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// The mode the transcription main window shows: voice (transcript list) or subtitle.
    /// </summary>
    public enum TrancribeWindowState
    {
        Voice,
        Subtitle
    }
}
