namespace Evritra.Voice.VoiceViewModel.Model.AudioTranslation
{
    /// <summary>
    /// One row of the audio-file translation history (no history is kept yet).
    /// </summary>
    public class AudioTranslationRecordItem
    {
    }
}
