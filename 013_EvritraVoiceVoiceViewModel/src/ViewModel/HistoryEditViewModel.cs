namespace Evritra.Voice.VoiceViewModel.ViewModel
{
    /// <summary>
    /// View model of the meeting history editor.
    /// </summary>
    public class HistoryEditViewModel : VoiceViewModelBase
    {
    }
}
