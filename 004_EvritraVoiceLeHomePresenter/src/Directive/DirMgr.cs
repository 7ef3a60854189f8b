/*
 * Routes dialog directives: audio start and stop go to the AudioPlayer singleton, and template
 * payloads go to Template, with the dialog ID of the last template recorded as TopTemplateDialog.
 * Init must be called before audio directives arrive, because it is what attaches AudioPlayer to
 * the BgPlayer events; the static Inited flag makes repeat calls do nothing.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Bean.XUI;
using Windows.System.Threading;

namespace Evritra.Voice.LeHomePresenter.Directive
{
    class DirMgr
    {
        private static readonly string TAG = "DirMgr";


        private string TopTemplateDialog = null;
        private string CancelDialog = null;

        private static DirMgr mInstance;

        public static DirMgr Instance
        {
            get
            {
                lock (TAG)
                {
                    if (mInstance == null)
                    {
                        mInstance = new DirMgr();
                    }
                }
                return mInstance;
            }
        }


        private static bool Inited = false;

        private bool isTTSPlaying = false;
        private bool hasExpectWaiting = false;

        public void Init()
        {
            if (!Inited)
            {
                Logger.Instance.Info(TAG, "Init Start... ");
                AudioPlayer.Instance.Init();
                Template.Instance.Init();
                Logger.Instance.Info(TAG, "Init End ... ");
                Inited = true;
            }
        }

        public void OnTemplateHandler(string dialogID, object payload)
        {
            // Recorded before forwarding, so it already holds this dialog while Template handles
            // the payload.
            TopTemplateDialog = dialogID;
            Template.Instance.OnTemplateHandler(dialogID, payload);
        }

        /// <summary>
        /// The cast makes the string payload go to Template's object overload, just as the public
        /// overload does.
        /// </summary>
        void OnTemplateHandler(string dialogID, string payload)
        {
            TopTemplateDialog = dialogID;
            Template.Instance.OnTemplateHandler(dialogID, (object)payload);
        }

        ThreadPoolTimer mExpectSpeechTimer;

        public void OnAudioStartPlayer(string dialogID, XUIAudioStartPlayer payload)
        {
            AudioPlayer.Instance.OnAudioStartPlayer(dialogID, payload);
        }

        public void OnAudioStopPlayer(string dialogID, XUIAudioStopPlayer payload)
        {
            AudioPlayer.Instance.OnAudioStopPlayer(dialogID, payload);
        }
    }
}
