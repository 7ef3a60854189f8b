/*
 * Defines the three choices for which subtitle text is shown: source, target or bilingual.
 */
namespace Evritra.Voice.VoiceViewModel.ViewModel.Subtitle
{
    public enum SubtitleSourceTargetText
    {
        SourceText,
        TargetText,
        BilingualText
    }
}
