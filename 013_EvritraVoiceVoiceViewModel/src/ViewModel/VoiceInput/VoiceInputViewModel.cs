namespace Evritra.Voice.VoiceViewModel.ViewModel.VoiceInput
{
    /// <summary>
    /// View model of the voice-input (dictation) window.
    /// </summary>
    public class VoiceInputViewModel : VoiceViewModelBase
    {
    }
}
