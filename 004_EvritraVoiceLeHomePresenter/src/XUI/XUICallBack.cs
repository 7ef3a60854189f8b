/*
 * Callbacks an implementer receives for voice, TTS, dialog, media and device events. Most pass a
 * dialogID with a typed content object; OnTemplateRuntime and OnStreamEnd pass their payload as a
 * raw string.
 */
using Evritra.LeHome.Bean;
using Evritra.Voice.LeHomePresenter.Bean.XUI;

namespace Evritra.Voice.LeHomePresenter.XUI
{
    public interface XUICallBack
    {
        void OnVoiceTrigger(string word);

        void OnStopREC();

        void OnTTSPlay(string dialogID, XUITTSPlay content);
        /// <summary>
        /// Receives raw audio bytes with no dialogID, unlike OnTTSPlay.
        /// </summary>
        void OnTTSData(byte[] data);

        void OnTTSEnd();

        void OnASRResult(string dialogID, XUIASRResult content);

        void OnDialogID(string dialogID);

        void OnExpectSpeech(string dialogID, XUIExpectSpeech content);

        void OnAudioStartPlayer(string dialogID, XUIAudioStartPlayer content);

        void OnAudioStopPlayer(string dialogID, XUIAudioStopPlayer content);

        void OnVideoStartPlayer(string dialogID, XUIVideoStartPlayer content);

        void OnVideoStopPlayer(string dialogID, XUIVideoStopPlayer content);

        void OnVideoClearQueue(string dialogID, XUIVideoClearQueue content);

        void OnTemplateRuntime(string dialogID, string payload);

        void OnDeviceController(string dialogID, XUIDeviceControl payload);

        void OnStreamEnd(string dialogID, string payload);

        /// <summary>
        /// Takes only an attribute string, with no dialogID.
        /// </summary>
        void OnFaceVision(string attribute);
    }
}
