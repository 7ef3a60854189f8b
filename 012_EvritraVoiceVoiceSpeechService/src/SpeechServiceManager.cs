/*
 * Keeps one process-wide speech backend behind a lazily created singleton and forwards start and
 * stop calls for translation, subtitle, voice input and easy translation to it. Initial attaches
 * LCUIServiceManager.Instance as that backend and re-raises the backend's events through this
 * class's own events. Until Initial succeeds, or after UnInitial, the properties report empty
 * configuration or Error status and the Start methods return false without raising anything. The
 * Process, TryToStop and SetAudioDeviceInUse methods call LCUIServiceManager.Instance directly,
 * whether or not a backend is attached. Language configuration is accepted once, guarded by
 * LanguageConfiged, which SwitchSpeechService resets.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evritra.Voice.Common;
using Evritra.Voice.VoiceSpeechService.LCUIService;

namespace Evritra.Voice.VoiceSpeechService
{
    public class SpeechServiceManager
    {
        /// <summary>
        /// Used as the class tag in every Logger call here.
        /// </summary>
        private static string ClassName = typeof(SpeechServiceManager).Name;

        /// <summary>
        /// Created on first read of Instance under _sLock, with a null check before and after
        /// taking the lock, so concurrent first reads still build one object.
        /// </summary>
        private static SpeechServiceManager _sInstance;
        private static object _sLock = new object();

        #region Fields
        // For Speech Translation Services
        private SpeechService _currentSpeechService;

        /// <summary>
        /// Once true, UpdateVoiceToTextConfig ignores every later config. Only SwitchSpeechService
        /// sets it back to false here, although outside code can also write it.
        /// </summary>
        public bool LanguageConfiged;
        #endregion

        #region Properties

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// With no backend, each read builds a new object with empty lists. Changes a caller makes
        /// to that result are lost on the next read.
        /// </summary>
        public LanguagesConfigData LanguageCapabilityInfo {
            get
            {
                if(_currentSpeechService == null)
                {
                    return new LanguagesConfigData { FromLanguages = new List<LanguagesConfigItem>(), ToLanguages = new List<LanguagesConfigItem>() };
                }
                return _currentSpeechService.TranslationConfigInfo;
            }
        }

        public LanguagesConfigData VoiceinputConfigInfo {
            get
            {
                if (_currentSpeechService == null)
                {
                    return new LanguagesConfigData { FromLanguages = new List<LanguagesConfigItem>(), ToLanguages = new List<LanguagesConfigItem>() };
                }
                return _currentSpeechService.VoiceinputConfigInfo;
            }
        }

        /// <summary>
        /// With no backend, returns a new empty list rather than null, so callers can enumerate it
        /// without a check.
        /// </summary>
        public List<VoiceSourceType> AudioInputSources {
            get
            {
                if (_currentSpeechService == null)
                {
                    return new List<VoiceSourceType>();
                }
                return _currentSpeechService.AudioInputSources;
            }
        }

        /// <summary>
        /// Error is the answer whenever no backend is attached. This is also the Status put into
        /// the failure event by StartTranslation.
        /// </summary>
        public SpeechServiceStatus TranslationStatus {
            get
            {
                if (_currentSpeechService == null)
                {
                    return SpeechServiceStatus.Error;
                }

                return _currentSpeechService.TranslationStatus;
            }
        }

        public SpeechServiceStatus EasyTranslationStatus
        {
            get
            {
                if (_currentSpeechService == null)
                {
                    return SpeechServiceStatus.Error;
                }

                return _currentSpeechService.EasyTranslationStatus;
            }
        }

        public SpeechServiceStatus SubtitleStatus
        {
            get
            {
                if (_currentSpeechService == null)
                {
                    return SpeechServiceStatus.Error;
                }

                return _currentSpeechService.SubtitleStatus;
            }
        }

        public SpeechServiceStatus VoiceinputStatus
        {
            get
            {
                if (_currentSpeechService == null)
                {
                    return SpeechServiceStatus.Error;
                }

                return _currentSpeechService.VoiceinputStatus;
            }
        }

        private SpeechServiceType _currentServiceType;
        public SpeechServiceType CurrentServiceType { 
            get
            {
                return _currentServiceType;
            }

            // Raises CurrentSpeechServiceChangedEvent on every assignment, even when the value is
            // unchanged. So each Initial call raises it with LCUI, and UnInitial raises it with
            // None.
            private set {
                if (_currentServiceType != value)
                {
                    _currentServiceType = value;
                }

                CurrentSpeechServiceChangedEvent?.Invoke(this, _currentServiceType);
            }
        }
        #endregion
        
       
        /// <summary>
        /// Carries both events relayed from the backend and the failure event that StartTranslation
        /// raises itself for an input type it does not accept.
        /// </summary>
        public event EventHandler<ServiceTranslationEventArgs> SpeechTranslationEvent;
        public event EventHandler<ServiceTranslationEventArgs> SpeechEasyTranslationEvent;
        public event EventHandler<ServiceSubtitleEventArgs> SpeechSubtitleEvent;
        public event EventHandler<ServiceVoiceinputEventArgs> SpeechVoiceinputEvent;
        /// <summary>
        /// Raised by UpdateVoiceToTextConfig, with the same object that is passed to
        /// VoiceinputConfigChanged.
        /// </summary>
        public event EventHandler<LanguagesConfigData> LanguageCapabilityChanged;
        public event EventHandler<LanguagesConfigData> VoiceinputConfigChanged;
        public event EventHandler<List<KeyValuePair<string, string>>> TranscribeFieldChanged;
        /// <summary>
        /// Raised only by SendMessageToService. This class does not subscribe to it.
        /// </summary>
        public event EventHandler<Common.ClientMessage> SendMessageToServiceEvent;
        public event EventHandler<SpeechServiceType> CurrentSpeechServiceChangedEvent;

        /// <summary>
        /// Private, so Instance is the only way to obtain the manager.
        /// </summary>
        private SpeechServiceManager()
        {
        }


        public static SpeechServiceManager Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new SpeechServiceManager();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// Returns false both when the manager is already initialized and when the backend's
        /// Initial fails. The log output is the only way to tell these cases apart.
        /// </summary>
        public bool Initial()
        {
            Logger.Instance.Info(ClassName, "Initial", "Begin");
            if (IsInitialized)
            {
                Logger.Instance.Info(ClassName, "Initial", "It's been initialized.");
                return false;
            }

            // Assigning the property raises CurrentSpeechServiceChangedEvent before any backend is
            // attached. The check that follows therefore always takes the LCUI branch.
            CurrentServiceType = SpeechServiceType.LCUI;
            if (CurrentServiceType == SpeechServiceType.LCUI)
            {
                _currentSpeechService = LCUIServiceManager.Instance;
            }
            else
            {
                _currentSpeechService = null;
            }

            bool result = false;
            if (_currentSpeechService != null)
            {
                // Each handler is removed and then added again, so it is attached exactly once.
                // This matters when Initial runs again on the same singleton backend after a
                // failed attempt, after UnInitial, or from SwitchSpeechService, which does not
                // detach handlers.
                _currentSpeechService.TranslationEvent -= OnTranslationEvent;
                _currentSpeechService.TranslationEvent += OnTranslationEvent;

                _currentSpeechService.SubtitleEvent -= OnSubtitleEvent;
                _currentSpeechService.SubtitleEvent += OnSubtitleEvent;

                _currentSpeechService.VoiceinputEvent -= OnVoiceinputEvent;
                _currentSpeechService.VoiceinputEvent += OnVoiceinputEvent;

                _currentSpeechService.EasyTranslationEvent -= OnEasyTranslationEvent;
                _currentSpeechService.EasyTranslationEvent += OnEasyTranslationEvent;

                // IsInitialized mirrors the backend's result. On failure the handlers stay
                // attached and the field keeps the backend, so Initial can be retried.
                result = _currentSpeechService.Initial();
            }

            IsInitialized = result;
            Logger.Instance.Info(ClassName, "Initial", "End result={0}", result.ToString());
            return result;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. The service is cleared and
        /// IsInitialized becomes false at once; the handlers are detached after the backend's
        /// UnInitial finishes, unless Initial has attached the same backend again meanwhile.
        /// </summary>
        public async void UnInitial()
        {
            // A local copy is taken because the field is cleared before the await, and the
            // handlers must still be removed from this same backend afterwards.
            var service = _currentSpeechService;
            IsInitialized = false;
            if (service != null)
            {
                // Listeners get None before the backend has finished stopping.
                CurrentServiceType = SpeechServiceType.None;
                _currentSpeechService = null;

                await service.UnInitial();

                // Initial always attaches the same singleton object. If Initial ran during the
                // await, the field holds this backend again, and removing the handlers would
                // silence the new session.
                if (_currentSpeechService != service)
                {
                    service.TranslationEvent -= OnTranslationEvent;
                    service.SubtitleEvent -= OnSubtitleEvent;
                    service.VoiceinputEvent -= OnVoiceinputEvent;
                    service.EasyTranslationEvent -= OnEasyTranslationEvent;
                }
            }
        }

        /// <summary>
        /// Returns true at once, without any work, when the requested type matches
        /// CurrentServiceType. After UnInitial that type is None.
        /// </summary>
        public async Task<bool> SwitchSpeechService(SpeechServiceType serviceType)
        {
            if (CurrentServiceType == serviceType)
            {
                return true;
            }

            if (_currentSpeechService != null)
            {
                // Stops the current backend but leaves it in the field with its handlers attached.
                // Initial then replaces the field and re-attaches the handlers without duplicates.
                await _currentSpeechService.UnInitial();
            }
            // Required before calling Initial, which would otherwise return false immediately
            // because of its already-initialized guard.
            IsInitialized = false;
            // Cleared so the next UpdateVoiceToTextConfig is applied to the freshly initialized
            // backend instead of being skipped.
            LanguageConfiged = false;

            // Only Microsoft and LCUI write a value to the client config. Any other type leaves
            // the stored setting unchanged.
            switch (serviceType)
            {
                case SpeechServiceType.Microsoft:
                    ClientConfigManager.Instance.Write("speechservice", "service", "microsoft", false);
                    break;
                case SpeechServiceType.LCUI:
                    ClientConfigManager.Instance.Write("speechservice", "service", "tencent", false);
                    break;
                default:
                    break;
            }

            // The returned bool is Initial's result, and the backend attached is whichever one
            // Initial selects.
            return Initial();
        }

        internal void SendMessageToService(ClientMessage message)
        {
            // Nothing happens if there are no subscribers.
            SendMessageToServiceEvent?.Invoke(this, message);
        }

        #region For text translation
        /// <summary>
        /// Maps the input source to a backend audio mode: Microphone to WAVEIN, Speaker to
        /// SPEECHMODE, Both to BOTH. Any other value raises TranslationFailed on
        /// SpeechTranslationEvent with the current TranslationStatus and returns false. With no
        /// backend it returns false and raises nothing.
        /// </summary>
        public async Task<bool> StartTranslation(VoiceSourceType inputType, LanguageInfo language, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            Logger.Instance.Info(ClassName, "StartTranslation", "Begin");

            bool result = false;
            if (_currentSpeechService != null)
            {
                if (inputType == VoiceSourceType.Microphone)
                {
                    result = await _currentSpeechService.StartTranslation(AudioInputMode.AUDIO_INPUT_WAVEIN,
                        language, savingPathName, captureDeviceName, renderDeviceName);
                }
                else if (inputType == VoiceSourceType.Speaker)
                {
                    result = await _currentSpeechService.StartTranslation(
                        AudioInputMode.AUDIO_INPUT_SPEECHMODE, language, savingPathName,
                        captureDeviceName, renderDeviceName);
                }
                else if (inputType == VoiceSourceType.Both)
                {
                    result = await _currentSpeechService.StartTranslation(
                        AudioInputMode.AUDIO_INPUT_BOTH, language, savingPathName,
                        captureDeviceName,
                        renderDeviceName);
                }
                else
                {
                    ServiceTranslationEventArgs eventArgs = new ServiceTranslationEventArgs
                    {
                        Type = SpeechServiceEventType.TranslationFailed,
                        Status = this.TranslationStatus,
                        ErrorMsg = string.Format("Invalid parameters, inputType={0}", inputType.ToString())
                    };
                    SpeechTranslationEvent?.Invoke(this, eventArgs);
                    result = false;
                }
            }

            Logger.Instance.Info(ClassName, "StartTranslation", "End");
            return result;
        }

        /// <summary>
        /// Does nothing except log when no backend is attached.
        /// </summary>
        public async Task StopTranslation()
        {
            Logger.Instance.Info(ClassName, "StopTranslation", "Begin");

            if (_currentSpeechService != null)
            {
                await _currentSpeechService.StopTranslation();
            }

            Logger.Instance.Info(ClassName, "StopTranslation", "End");
        }

        /// <summary>
        /// serialnum is not used, and the message goes to LCUIServiceManager.Instance even if no
        /// backend is attached or Initial has not run.
        /// </summary>
        public void ProcessTranslationMessage(ServiceMessage message, UInt16 serialnum)
        {
            LCUIServiceManager.Instance.ProcessTranslationMessage(message);
        }

        /// <summary>
        /// Calls LCUIServiceManager.Instance directly, without checking IsInitialized.
        /// </summary>
        public void TryToStopTranslationWhenDisconnect()
        {
            LCUIServiceManager.Instance.TryToStopTranslationWhenDisconnect();
        }

        private void OnTranslationEvent(object sender, ServiceTranslationEventArgs e)
        {
            // Passes on the backend's own sender, not this manager. Subscribers therefore see a
            // different sender than on the failure events this class raises itself.
            SpeechTranslationEvent?.Invoke(sender, e);
        }
        #endregion

        #region For subtitle
        /// <summary>
        /// Only Speaker (SPEECHMODE) and Both (BOTH) are accepted. Microphone falls through to the
        /// failure branch, which raises SubtitleFailed on SpeechSubtitleEvent with the current
        /// SubtitleStatus and returns false.
        /// </summary>
        public async Task<bool> StartSubtitle(VoiceSourceType inputType, LanguageInfo language, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            Logger.Instance.Info(ClassName, "StartSubtitle", "Begin");

            bool result = false;
            if (_currentSpeechService != null)
            {
                if (inputType == VoiceSourceType.Speaker)
                {
                    result = await _currentSpeechService.StartSubtitle(
                        AudioInputMode.AUDIO_INPUT_SPEECHMODE, language, savingPathName,
                        captureDeviceName, renderDeviceName);
                }
                else if (inputType == VoiceSourceType.Both)
                {
                    result = await _currentSpeechService.StartSubtitle(
                        AudioInputMode.AUDIO_INPUT_BOTH, language, savingPathName, 
                        captureDeviceName,
                        renderDeviceName);
                }
                else
                {
                    ServiceSubtitleEventArgs eventArgs = new ServiceSubtitleEventArgs
                    {
                        Type = SpeechServiceEventType.SubtitleFailed,
                        Status = this.SubtitleStatus,
                        ErrorMsg = string.Format("Invalid parameters, inputType={0}", inputType.ToString())
                    };
                    SpeechSubtitleEvent?.Invoke(this, eventArgs);
                    result = false;
                }
            }
            Logger.Instance.Info(ClassName, "StartSubtitle", "End");
            return result;
        }

        public async Task StopSubtitle()
        {
            Logger.Instance.Info(ClassName, "StopSubtitle", "Begin");

            if (_currentSpeechService != null)
            {
                await _currentSpeechService.StopSubtitle();
            }
            Logger.Instance.Info(ClassName, "StopSubtitle", "End");
        }

        /// <summary>
        /// serialnum is ignored, and the message is routed to LCUIServiceManager.Instance
        /// regardless of the attached backend.
        /// </summary>
        public void ProcessSubtitleMessage(ServiceMessage message, UInt16 serialnum)
        {
            LCUIServiceManager.Instance.ProcessSubtitleMessage(message);
        }

        public void TryToStopSubtitleWhenDisconnect()
        {
            LCUIServiceManager.Instance.TryToStopSubtitleWhenDisconnect();
        }

        /// <summary>
        /// Goes straight to LCUIServiceManager.Instance, so it works even before Initial.
        /// </summary>
        public void SetAudioDeviceInUse(VoiceSourceType inputType, string audioDeviceName)
        {
            LCUIServiceManager.Instance.SetAudioDeviceInUse(inputType, audioDeviceName);
        }

        private void OnSubtitleEvent(object sender, ServiceSubtitleEventArgs e)
        {
            SpeechSubtitleEvent?.Invoke(sender, e);
        }
        #endregion

        #region For voice input
        /// <summary>
        /// Takes no saving path or device names. Only Microphone (WAVEIN) and Speaker (SPEECHMODE)
        /// are accepted. Both, or any other value, raises VoiceinputFailed on SpeechVoiceinputEvent
        /// with the current VoiceinputStatus and returns false.
        /// </summary>
        public async Task<bool> StartVoiceinput(VoiceSourceType inputType, LanguageInfo language)
        {
            Logger.Instance.Info(ClassName, "StartVoiceinput", "Begin");

            bool result = false;
            if (_currentSpeechService != null)
            {
                if (inputType == VoiceSourceType.Microphone)
                {
                    result = await _currentSpeechService.StartVoiceinput(AudioInputMode.AUDIO_INPUT_WAVEIN, language);
                }
                else if (inputType == VoiceSourceType.Speaker)
                {
                    result = await _currentSpeechService.StartVoiceinput(
                        AudioInputMode.AUDIO_INPUT_SPEECHMODE, language);
                }
                else
                {
                    ServiceVoiceinputEventArgs eventArgs = new ServiceVoiceinputEventArgs
                    {
                        Type = SpeechServiceEventType.VoiceinputFailed,
                        Status = this.VoiceinputStatus,
                        ErrorMsg = string.Format("Invalid parameters, inputType={0}", inputType.ToString())
                    };
                    SpeechVoiceinputEvent?.Invoke(this, eventArgs);
                    result = false;
                }
            }

            Logger.Instance.Info(ClassName, "StartVoiceinput", "End");
            return result;
        }

        public async Task StopVoiceinput()
        {
            Logger.Instance.Info(ClassName, "StopVoiceinput", "Begin");

            if (_currentSpeechService != null)
            {
                await _currentSpeechService.StopVoiceinput();
            }

            Logger.Instance.Info(ClassName, "StopVoiceinput", "End");
        }

        /// <summary>
        /// serialnum is ignored, and the message is routed to LCUIServiceManager.Instance
        /// regardless of the attached backend.
        /// </summary>
        public void ProcessVoiceinputMessage(ServiceMessage message, UInt16 serialnum)
        {
            LCUIServiceManager.Instance.ProcessVoiceinputMessage(message);
        }

        public void TryToStopVoiceinputWhenDisconnect()
        {
            LCUIServiceManager.Instance.TryToStopVoiceinputWhenDisconnect();
        }

        private void OnVoiceinputEvent(object sender, ServiceVoiceinputEventArgs e)
        {
            SpeechVoiceinputEvent?.Invoke(sender, e);
        }
        #endregion

        #region For easy translation
        /// <summary>
        /// Uses the same three-way mapping as StartTranslation. The failure case reuses the
        /// TranslationFailed type but reports EasyTranslationStatus and is raised on
        /// SpeechEasyTranslationEvent, not SpeechTranslationEvent.
        /// </summary>
        public async Task<bool> StartEasyTranslation(VoiceSourceType inputType, LanguageInfo language, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            Logger.Instance.Info(ClassName, "StartEasyTranslation", "Begin");

            bool result = false;
            if (_currentSpeechService != null)
            {
                if (inputType == VoiceSourceType.Microphone)
                {
                    result = await _currentSpeechService.StartEasyTranslation(
                        AudioInputMode.AUDIO_INPUT_WAVEIN, language, savingPathName, 
                        captureDeviceName, renderDeviceName);
                }
                else if (inputType == VoiceSourceType.Speaker)
                {
                    result = await _currentSpeechService.StartEasyTranslation(
                        AudioInputMode.AUDIO_INPUT_SPEECHMODE, language, savingPathName,
                        captureDeviceName, renderDeviceName);
                }
                else if (inputType == VoiceSourceType.Both)
                {
                    result = await _currentSpeechService.StartEasyTranslation(
                        AudioInputMode.AUDIO_INPUT_BOTH, language, savingPathName, 
                        captureDeviceName, renderDeviceName);
                }
                else
                {
                    ServiceTranslationEventArgs eventArgs = new ServiceTranslationEventArgs
                    {
                        Type = SpeechServiceEventType.TranslationFailed,
                        Status = EasyTranslationStatus,
                        ErrorMsg = string.Format("Invalid parameters, inputType={0}", inputType.ToString())
                    };
                    SpeechEasyTranslationEvent?.Invoke(this, eventArgs);
                    result = false;
                }
            }

            Logger.Instance.Info(ClassName, "StartEasyTranslation", "End");
            return result;
        }

        public async Task StopEasyTranslation()
        {
            Logger.Instance.Info(ClassName, "StopEasyTranslation", "Begin");

            if (_currentSpeechService != null)
            {
                await _currentSpeechService.StopEasyTranslation();
            }

            Logger.Instance.Info(ClassName, "StopEasyTranslation", "End");
        }

        /// <summary>
        /// serialnum is ignored, as in the other Process methods.
        /// </summary>
        public void ProcessEasyTranslationMessage(ServiceMessage message, UInt16 serialnum)
        {
            LCUIServiceManager.Instance.ProcessEasyTranslationMessage(message);
        }

        public void TryToStopEasyTranslationWhenDisconnect()
        {
            LCUIServiceManager.Instance.TryToStopEasyTranslationWhenDisconnect();
        }

        private void OnEasyTranslationEvent(object sender, ServiceTranslationEventArgs e)
        {
            SpeechEasyTranslationEvent?.Invoke(sender, e);
        }
        #endregion

        #region  For Support Language
        /// <summary>
        /// Applies a config only when LanguageConfiged is false and FromLanguages is non-null and
        /// non-empty; ToLanguages is not checked. The same object is given to the backend as both
        /// the translation config and the voice input config, and to both change events. The flag
        /// is set even when no backend is attached.
        /// </summary>
        public void UpdateVoiceToTextConfig(LanguagesConfigData voiceToTextConfig)
        {
            try
            {
                Logger.Instance.Info(ClassName, "UpdateVoiceToTextConfig", "Begin");
                if (voiceToTextConfig == null)
                {
                    Logger.Instance.Info(ClassName, "UpdateVoiceToTextConfig", "Skip as configData is null");
                    return;
                }

                // For example, a first config with two FromLanguages is applied and sets the flag.
                // A second config is then skipped with the "already initialized" log. A config
                // with zero FromLanguages is skipped without setting the flag, so a later
                // non-empty one still gets through.
                if (!LanguageConfiged && (voiceToTextConfig.FromLanguages != null && voiceToTextConfig.FromLanguages.Count > 0))
                {
                    _currentSpeechService?.UpdateConfigInfo(voiceToTextConfig, voiceToTextConfig);
                    LanguageCapabilityChanged?.Invoke(this, voiceToTextConfig);
                    VoiceinputConfigChanged?.Invoke(this, voiceToTextConfig);
                    // The flag is set last. If the backend update or a subscriber throws, it stays
                    // false, the exception is only logged, and the next call tries the whole
                    // update again.
                    LanguageConfiged = true;
                }
                else
                {
                    Logger.Instance.Info(ClassName, "UpdateVoiceToTextConfig", "Return because Language has been initialized.");
                }

                Logger.Instance.Info(ClassName, "UpdateVoiceToTextConfig", "End");
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, "UpdateVoiceToTextConfig", "Exception={0}", e.Message);
            }

        }

        /// <summary>
        /// Exceptions from subscribers are logged and swallowed, so the caller never sees them. A
        /// null list is forwarded unchanged.
        /// </summary>
        public void UpdateTranscribeFiled(List<KeyValuePair<string, string>> transcribeField)
        {
            try
            {
                Logger.Instance.Info(ClassName, "UpdateTranscribeFiled", "Begin");
                TranscribeFieldChanged?.Invoke(this, transcribeField);
                Logger.Instance.Info(ClassName, "UpdateTranscribeFiled", "End");
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, "UpdateTranscribeFiled", "Exception={0}", e.Message);
            }
        }
        #endregion

        public void ProcessOtherMessage(ServiceMessage message, int serialnum)
        {
      
        }
    }
}
