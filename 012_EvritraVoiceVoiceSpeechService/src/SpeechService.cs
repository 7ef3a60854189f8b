/*
 * Defines a base speech service that coordinates four recognition modes (voice input, translation,
 * subtitle and easy translation) and leaves the engine work to overridable hooks. Each public
 * Start method first awaits the Stop of any conflicting mode whose status is Running or Stopping.
 * It then awaits the matching protected Execute hook and returns its bool. Status, config and
 * language properties have protected setters, so only derived classes change them, and this class
 * never updates the statuses its conflict checks read. Results reach subscribers through four
 * events that derived classes raise via the protected Invoke helpers.
 */
using Evritra.Voice.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evritra.Voice.VoiceSpeechService
{
    /// <summary>
    /// 语音服务功能类，语音服务功能子类。
    /// 需要向上派生出具体的SPEECH服务功能类
    /// Need Derived from the specific of SPEECH
    /// </summary>
    class SpeechService
    {
        public SpeechService()
        {
        }
        /// <summary>
        /// 初始化接口，用于检查是否开启service，需要检查授权，需要初始化功能参数
        /// 这个接口不会在每次正式开始服务的时候调用，而是运行实例的时候可以调用
        /// </summary>
        public virtual bool Initial()
        {
            // Without an override, Initial reports that initialization failed.
            return false;
        }
        /// <summary>
        /// 解除初始化，从外部可以调用来让SDK退出，同时部分SDK需要去关闭授权等操作
        /// </summary>
        /// <returns></returns>
        public virtual Task UnInitial()
        {
            // The default is an empty task queued to the thread pool, so awaiting it completes
            // without releasing anything.
            return Task.Run(() => { });
        }
        /// <summary>
        /// 更新各功能的语言配置信息
        /// </summary>
        public void UpdateConfigInfo(LanguagesConfigData transConfigInfo, LanguagesConfigData dictaConfigInfo)
        {
            // The same transConfigInfo goes to three modes (translation, subtitle and easy
            // translation), while only voice input takes dictaConfigInfo. Both arguments are
            // stored as given, with no null check, replacing the empty defaults below.
            Logger.Instance.Info("SpeechService", "UpdateConfigInfo", "Begin");
            TranslationConfigInfo = transConfigInfo;
            SubtitleConfigInfo = transConfigInfo;
            VoiceinputConfigInfo = dictaConfigInfo;
            EasyTranslationConfigInfo = transConfigInfo;
            Logger.Instance.Info("SpeechService", "UpdateConfigInfo", "End");
        }

        /// <summary>
        /// The audio source defaults to AUDIO_INPUT_WAVEIN until a derived class sets it.
        /// </summary>
        public AudioInputMode AudioInputModeConfig { get; protected set; } = AudioInputMode.AUDIO_INPUT_WAVEIN;
        /// <summary>
        /// Each mode starts at StatusUninitial. The Start methods compare these values against
        /// StatusRunning and StatusStopping to decide which other modes to stop. A derived class
        /// that never updates them therefore makes those checks always false.
        /// </summary>
        public SpeechServiceStatus TranslationStatus { get; protected set; } = SpeechServiceStatus.StatusUninitial;
        public SpeechServiceStatus EasyTranslationStatus { get; protected set; } = SpeechServiceStatus.StatusUninitial;
        public SpeechServiceStatus SubtitleStatus { get; protected set; } = SpeechServiceStatus.StatusUninitial;
        public SpeechServiceStatus VoiceinputStatus { get; protected set; } = SpeechServiceStatus.StatusUninitial;
        /// <summary>
        /// Starts empty rather than null, so callers can enumerate it before a derived class fills
        /// it.
        /// </summary>
        public List<VoiceSourceType> AudioInputSources { get; protected set; } = new List<VoiceSourceType>();
        /// <summary>
        /// The config defaults carry empty From and To language lists. Before UpdateConfigInfo
        /// runs, readers see no languages instead of a null list.
        /// </summary>
        public LanguagesConfigData TranslationConfigInfo { get; protected set; } = new LanguagesConfigData() { FromLanguages = new List<LanguagesConfigItem>(), ToLanguages = new List<LanguagesConfigItem>() };
        public LanguagesConfigData EasyTranslationConfigInfo { get; protected set; } = new LanguagesConfigData() { FromLanguages = new List<LanguagesConfigItem>(), ToLanguages = new List<LanguagesConfigItem>() };

        public LanguagesConfigData SubtitleConfigInfo { get; protected set; } = new LanguagesConfigData() { FromLanguages = new List<LanguagesConfigItem>(), ToLanguages = new List<LanguagesConfigItem>() };
        public LanguagesConfigData VoiceinputConfigInfo { get; protected set; } = new LanguagesConfigData() { FromLanguages = new List<LanguagesConfigItem>(), ToLanguages = new List<LanguagesConfigItem>() };
        /// <summary>
        /// These four have no initializer and stay null until a derived class assigns them.
        /// </summary>
        public LanguageInfo TranslationLanguageConfig { get; protected set; }
        public LanguageInfo EasyTranslationLanguageConfig { get; protected set; }
        public LanguageInfo SubtitleLanguageConfig { get; protected set; }
        public LanguageInfo VoiceinputLanguageConfig { get; protected set; }
        #region Public interfaces

        /// <summary>
        /// Before voice input starts, translation and then subtitle are each stopped and awaited if
        /// Running or Stopping. Easy translation is not checked here. Example: with
        /// TranslationStatus Running and SubtitleStatus StatusUninitial, only StopTranslation is
        /// awaited before the hook runs.
        /// </summary>
        public async Task<bool> StartVoiceinput(AudioInputMode audioInputMode, LanguageInfo languageConfig)
        {
            if (TranslationStatus == SpeechServiceStatus.StatusRunning || TranslationStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopTranslation();
            }
            if (SubtitleStatus == SpeechServiceStatus.StatusRunning || SubtitleStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopSubtitle();
            }
            // The result is whatever the hook returns, and the base hook returns true.
            return await StartVoiceinputExecute(audioInputMode, languageConfig);
        }
        /// <summary>
        /// Stops unconditionally, whatever VoiceinputStatus holds, so any guarding belongs in the
        /// override.
        /// </summary>
        public async Task StopVoiceinput()
        {
            await StopVoiceinputExecute();
        }
        /// <summary>
        /// This is the override point for the engine-specific start. The base version does no work
        /// and reports success.
        /// </summary>
        protected virtual Task<bool> StartVoiceinputExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig)
        {
            return Task.Run(() => { return true; });
        }
        protected virtual Task StopVoiceinputExecute()
        {
            return Task.Run(() => { });
        }

        /// <summary>
        /// Translation first stops voice input and then subtitle when either is Running or
        /// Stopping. EasyTranslationStatus is not consulted.
        /// </summary>
        public async Task<bool> StartTranslation(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            if (VoiceinputStatus == SpeechServiceStatus.StatusRunning || VoiceinputStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopVoiceinput();
            }
            if (SubtitleStatus == SpeechServiceStatus.StatusRunning || SubtitleStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopSubtitle();
            }
            return await StartTranslationExecute(audioInputMode, languageConfig, savingPathName, captureDeviceName, renderDeviceName);
        }
        public async Task StopTranslation()
        {
            // Forwards to the hook regardless of TranslationStatus.
            await StopTranslationExecute();
        }
        protected virtual Task<bool> StartTranslationExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            return Task.Run(() => { return true; });
        }
        protected virtual Task StopTranslationExecute()
        {
            return Task.Run(() => { });
        }

        /// <summary>
        /// Subtitle stops voice input and then translation, so voice input, translation and
        /// subtitle each stop the other two at start. EasyTranslationStatus is not consulted.
        /// </summary>
        public async Task<bool> StartSubtitle(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            if (VoiceinputStatus == SpeechServiceStatus.StatusRunning || VoiceinputStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopVoiceinput();
            }
            if (TranslationStatus == SpeechServiceStatus.StatusRunning || TranslationStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopTranslation();
            }
            return await StartSubtitleExecute(audioInputMode, languageConfig, savingPathName, captureDeviceName, renderDeviceName);
        }
        public async Task StopSubtitle()
        {
            // Forwards to the hook regardless of SubtitleStatus.
            await StopSubtitleExecute();
        }
        protected virtual Task<bool> StartSubtitleExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            return Task.Run(() => { return true; });
        }
        protected virtual Task StopSubtitleExecute()
        {
            return Task.Run(() => { });
        }

        /// <summary>
        /// Easy translation applies the same checks as translation, stopping voice input and then
        /// subtitle. It does not check TranslationStatus.
        /// </summary>
        public async Task<bool> StartEasyTranslation(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            if (VoiceinputStatus == SpeechServiceStatus.StatusRunning || VoiceinputStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopVoiceinput();
            }
            if (SubtitleStatus == SpeechServiceStatus.StatusRunning || SubtitleStatus == SpeechServiceStatus.StatusStopping)
            {
                await StopSubtitle();
            }
            return await StartEasyTranslationExecute(audioInputMode, languageConfig, savingPathName, captureDeviceName, renderDeviceName);
        }
        public async Task StopEasyTranslation()
        {
            // Forwards to the hook regardless of EasyTranslationStatus.
            await StopEasyTranslationExecute();
        }
        protected virtual Task<bool> StartEasyTranslationExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            // The base hook does no work and reports success, like the other Start hooks.
            return Task.Run(() => { return true; });
        }
        protected virtual Task StopEasyTranslationExecute()
        {
            return Task.Run(() => { });
        }
        #endregion

        #region events
        /// <summary>
        /// Translation and easy translation share the ServiceTranslationEventArgs type but raise
        /// separate events, so a subscriber sees only the mode it attached to.
        /// </summary>
        public event EventHandler<ServiceTranslationEventArgs> TranslationEvent;
        public event EventHandler<ServiceTranslationEventArgs> EasyTranslationEvent;
        public event EventHandler<ServiceSubtitleEventArgs> SubtitleEvent;
        public event EventHandler<ServiceVoiceinputEventArgs> VoiceinputEvent;
        /// <summary>
        /// C# events can only be raised inside the declaring class, so these protected helpers let
        /// derived classes publish results. The null-conditional call makes raising with no
        /// subscribers a no-op.
        /// </summary>
        protected void InvokeTranslationEvent(object sender, ServiceTranslationEventArgs e)
        {
            TranslationEvent?.Invoke(sender, e);
        }
        protected void InvokeEasyTranslationEvent(object sender, ServiceTranslationEventArgs e)
        {
            EasyTranslationEvent?.Invoke(sender, e);
        }
        protected void InvokeSubtitleEvent(object sender, ServiceSubtitleEventArgs e)
        {
            SubtitleEvent?.Invoke(sender, e);
        }
        protected void InvokeVoiceinputEvent(object sender, ServiceVoiceinputEventArgs e)
        {
            VoiceinputEvent?.Invoke(sender, e);
        }
        #endregion
    }

}
