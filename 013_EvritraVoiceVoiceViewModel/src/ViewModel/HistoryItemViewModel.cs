namespace Evritra.Voice.VoiceViewModel.ViewModel
{
    /// <summary>
    /// View model of one meeting history entry.
    /// </summary>
    public class HistoryItemViewModel : VoiceViewModelBase
    {
    }
}
