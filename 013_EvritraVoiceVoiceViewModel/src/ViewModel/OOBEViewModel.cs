namespace Evritra.Voice.VoiceViewModel.ViewModel
{
    /// <summary>
    /// View model of the setup (OOBE) window; the setup state itself is kept by ViewModelManager.
    /// </summary>
    public class OOBEViewModel : VoiceViewModelBase
    {
    }
}
