namespace Evritra.Voice.VoiceViewModel.ViewModel.VoiceInput
{
    /// <summary>
    /// View model of the voice-input (dictation) window: its language choice.
    /// </summary>
    public class VoiceInputViewModel : VoiceViewModelBase
    {
        private readonly VoiceInputConfigLocal _configInstance = new VoiceInputConfigLocal();

        public VoiceInputConfigLocal ConfigInstance
        {
            get { return _configInstance; }
        }
    }
}
