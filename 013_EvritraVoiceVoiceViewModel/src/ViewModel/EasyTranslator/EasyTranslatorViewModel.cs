using Evritra.Voice.Common;
using Evritra.Voice.VoiceSpeechService;
using Evritra.Voice.VoiceViewModel.ViewModel.Translator;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Evritra.Voice.VoiceViewModel.ViewModel.EasyTranslator
{
    /// <summary>
    /// The easy translator window: the translator's screen over an easy-translation session,
    /// whose input source is the one saved for this window.
    /// </summary>
    public class EasyTranslatorViewModel : TranslateViewModel
    {
        public EasyTranslatorViewModel()
        {
            StartStopCommand = VoiceInputChangeCommand;
        }

        /// <summary>
        /// Starts the session when none runs, else ends it; the window runs it when it loads.
        /// </summary>
        public ICommand StartStopCommand { get; private set; }

        protected override string GetSaveFileName()
        {
            return ViewModelFilesHelper.Instance.GetTranscribeSaveFileName("easytranslator");
        }

        protected override Task<bool> StartService()
        {
            SpeechServiceManager.Instance.SpeechEasyTranslationEvent -= OnTranslationEvent;
            SpeechServiceManager.Instance.SpeechEasyTranslationEvent += OnTranslationEvent;
            VoiceSourceType inputType;
            switch (WindowStateManager.Instance.EasyTranslatorInputSourceType)
            {
                case "Speaker":
                    inputType = VoiceSourceType.Speaker;
                    break;
                case "Mic":
                    inputType = VoiceSourceType.Microphone;
                    break;
                default:
                    inputType = VoiceSourceType.Both;
                    break;
            }
            return SpeechServiceManager.Instance.StartEasyTranslation(inputType, GetLanguageInfo(), _saveFileName, null, null);
        }

        protected override Task StopService()
        {
            return SpeechServiceManager.Instance.StopEasyTranslation();
        }
    }
}
