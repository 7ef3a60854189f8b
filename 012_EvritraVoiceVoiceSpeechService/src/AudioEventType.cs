/*
 * Defines explicit integer codes for audio event kinds, including PCM, MP3 and errors.
 */
namespace Evritra.Voice.VoiceSpeechService {

    public enum AudioEventType {
        AUDIO_EVENT_PCM = 1,
        AUDIO_EVENT_MP3 = 2,
        AUDIO_EVENT_ERROR = 3,
        /// <summary>
        /// No member has code 4, so casting 4 yields an unnamed value.
        /// </summary>
        AUDIO_EVENT_HWWOV = 5,
        AUDIO_EVENT_HWKWD = 6,
        AUDIO_EVENT_HWCMD = 7,
    }

}
