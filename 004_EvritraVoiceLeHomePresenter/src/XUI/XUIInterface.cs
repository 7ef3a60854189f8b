/*
 * Lets a caller report audio playback transitions, pass a VcnInfo string and request a template
 * switch.
 */
namespace Evritra.Voice.LeHomePresenter.XUI
{
    public interface XUIInterface
    {
        void AudioPlaybackStarted();

        void AudioPlaybackStopped();

        void AudioPlaybackFinished();

        void AudioPlaybackNearlyFinished();

        void AudioPlaybackFailed();

        void SetVcnInfo(string VcnInfo);

        void TemplateSwitch();
    }
}
