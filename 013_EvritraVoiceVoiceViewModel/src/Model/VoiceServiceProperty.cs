namespace Evritra.Voice.VoiceViewModel.Model
{
    /// <summary>
    /// Properties of the voice service held by ViewModelManager.
    /// </summary>
    public class VoiceServiceProperty
    {
    }
}
