using System;

namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// Base of the voice client's view models.
    /// </summary>
    [Serializable]
    public class VoiceViewModelBase : ViewModelBase
    {
    }
}
