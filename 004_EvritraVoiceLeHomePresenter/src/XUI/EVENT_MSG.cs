/*
 * Speech, audio and video playback event codes. Values are implicit, 0 to 16 in declaration order,
 * so inserting or reordering members shifts every later number.
 */
namespace Evritra.Voice.LeHomePresenter.XUI
{
    public enum EVENT_MSG
    {
        SPEECH_START,
        SPEECH_STOP,
        AUDIO_PLAYBACK_STARTED,
        AUDIO_PLAYBACK_FINISHED,
        AUDIO_PLAYBACK_NEARLYFINISHED,
        AUDIO_PLAYBACK_STOPPED,
        AUDIO_PLAYBACK_FAILED,
        AUDIO_PLAYBACK_REPORT,
        VIDEO_PLAYBACK_STARTED,
        VIDEO_PLAYBACK_PAUSED,
        VIDEO_PLAYBACK_RESUMED,
        VIDEO_PLAYBACK_NEARLYFINISHED,
        VIDEO_PLAYBACK_FINISHED,
        VIDEO_PLAYBACK_FAILED,
        VIDEO_PLAYBACK_STOPPED,
        VIDEO_HOLDINGSTARTED,
        VIDEO_PLAYBACK_QUEUECLEARED

    }
}
