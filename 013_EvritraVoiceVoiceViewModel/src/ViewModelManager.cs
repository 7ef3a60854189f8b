/*
 * Acts as the process-wide hub between the windows and the voice back end: a lazily created
 * singleton that the view layer drives through Activate, Show and Deactivate calls, and that
 * answers by raising ChangeViewEvent, CloseViewEvent, ShowMessageDialogEvent and MainWindowEvent
 * for the view to handle. Initial must run first. It wires handlers onto the ID manager, speech
 * service, system property notifier, meeting device and add-in singletons, and reads the saved
 * client settings. It then either starts the VSI engine and handles the launch argument, or shows
 * or schedules the OOBE window. Engine events flow back through Instance_EngineEvent, which
 * refreshes tokens, routes service messages to SpeechServiceManager and sets IsVSIAvailable.
 * IsVSIAvailable and IsMicrophoneOn recompute the notify icon on every set, and IsWELVOROEnabled
 * gates every Activate method behind the OOBE window.
 */
using Evritra.Voice.ActionEngine;
using Evritra.Voice.Addin;
using Evritra.Voice.Common;
using Evritra.Voice.Common.LUDP;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.Localization.PresenterDisplay;
using Evritra.Voice.Message;
using Evritra.Voice.SystemController;
using Evritra.Voice.VoiceEngine;
using Evritra.Voice.VoiceEngine.Device;
using Evritra.Voice.VoiceSpeechService;
using Evritra.Voice.VoiceViewModel.Common;
using Evritra.Voice.VoiceViewModel.Model;
using Evritra.Voice.VoiceViewModel.TranscribeMain;
using Evritra.Voice.VoiceViewModel.ViewModel;
using Evritra.Voice.VoiceViewModel.ViewModel.Setting;
using Evritra.Voice.VoiceViewModel.ViewModel.EasyTranslator;
using Evritra.Voice.VoiceViewModel.ViewModel.NoteEditor;
using Evritra.Voice.VoiceViewModel.ViewModel.TranscribeMain;
using Evritra.Voice.VoiceViewModel.ViewModel.Translator;
using Evritra.Voice.VoiceViewModel.ViewModel.VoiceInput;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using DesktopSettings = Evritra.Voice.ActionEngine.DesktopSettings;
using NativeHelper = Evritra.Voice.Common.NativeHelper;

namespace Evritra.Voice.VoiceViewModel
{

    /// <summary>
    /// Communication Interface between view and viewmodel
    /// </summary>
    public class ViewModelManager
    {
        #region single instance

        /// <summary>
        /// Lock object used only by the Instance getter, so that two threads racing on first access
        /// create a single ViewModelManager between them.
        /// </summary>
        private static readonly object _sLock = new object();
        private static ViewModelManager _instance;

        /// <summary>
        /// Double-checked lazy creation: the outer null test skips the lock once the instance
        /// exists, and the inner test stops a thread that waited on the lock from building a second
        /// one. The constructor is private, so this getter is the only way to obtain the object.
        /// </summary>
        public static ViewModelManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ViewModelManager();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region initialize viewmodels

        /// <summary>
        /// Class name passed as the first argument of every Logger call in this class.
        /// </summary>
        private static readonly string ClassName = "ViewModelManager";

        /// <summary>
        /// The view model fields stay null until CreateViewModelInstances assigns them, and the
        /// view layer reads these public fields directly.
        /// </summary>
        public VoiceInputViewModel VoiceInputViewModelInstance;
        public SettingViewModel SettingViewModelInstance;
        public OOBEViewModel OOBEViewModelInstance;
        public HistoryItemViewModel HistoryItemViewModelInstance;
        public HistoryEditViewModel HistoryEditViewModelInstance;
        public TranscribeMainViewModel TranscribeMainViewModelInstance;
        public TranslateViewModel TranslateViewModelInstance;
        public EasyTranslatorViewModel EasyTranslatorViewModelInstance;
        public NoteEditorViewModelPartial NoteEditorViewModelInstance;

        /// <summary>
        /// Comma-separated values of OOBE_CurrentTime at which the OOBE reminder dialog fires.
        /// WriteAndReadOOBEConf loads it and supplies a default; until then it is an empty string.
        /// </summary>
        private string OOBE_IntervalCheck = string.Empty;

        public VoiceServiceProperty VoiceServiceProperty = new VoiceServiceProperty();
        
        /// <summary>
        /// Reminder timer interval in milliseconds (default 3600000, one hour) and the persisted
        /// number of times that timer has fired. Both come from the "setting" section and are
        /// written back when defaulted.
        /// </summary>
        private int OOBE_TimeValue;
        private int OOBE_CurrentTime;
        /// <summary>
        /// Created by StartOOBETimer. The elapsed handler sets this field to null after a matching
        /// count raises the dialog.
        /// </summary>
        private Timer _OOBEStartTimer;

        /// <summary>
        /// Executable names matched as substrings against new audio session identifiers in
        /// OnAudioSessionCreated.
        /// </summary>
        private List<string> _alertApps;
        
        /// <summary>
        /// Starts true so the notify icon treats the microphone as on until Initial reads the real
        /// state.
        /// </summary>
        private bool _isMicrophoneOn = true;
        private bool _isWELVOROEnabled;
        private bool _isVSIAvailable;
        private bool _hasNewUpdatePackage;
        /// <summary>
        /// Serialises ParseCommandLineArg so that two arguments are never handled at the same time.
        /// </summary>
        private readonly object _commandLine_Mutex = new object();

        /// <summary>
        /// Minimum version in the saved "enable" setting for Initial to treat the client as already
        /// set up.
        /// </summary>
        public static Version OOBE_NEED_VERSION = new Version(2, 0, 49);

        private ViewModelManager()
        {
            // The list holds five meeting-application executable names. Adding a name here makes
            // OnAudioSessionCreated prompt for that application too.
            _alertApps = new List<string>();
            _alertApps.Add(@"Teams.exe");
            _alertApps.Add(@"Zoom.exe");
            _alertApps.Add(@"wemeetapp.exe");
            _alertApps.Add(@"DingTalk.exe");
            _alertApps.Add(@"tblive.exe");
        }

        public static bool S_IsChinaEndPoint { get { return true; }}
        /// <summary>
        /// Setting this also pushes the new value to ServerMessageController, so both Initial and
        /// UpdateOOBEInfo propagate it as a side effect.
        /// </summary>
        public bool IsWELVOROEnabled
        {
            get { return _isWELVOROEnabled; }
            private set
            {
                _isWELVOROEnabled = value;
                ServerMessageController.Instance.UpdateWELVOROEnable(IsWELVOROEnabled);
            }
        }
        public string ProductLanguage { get; private set; }
        public string ProductEndpoint { get; private set; }

        public string ServerType
        {
            get { return HttpRequestAgent.ServerType; }
        }

        public bool GetBalanceFailed { get; private set; }
        /// <summary>
        /// Set at the end of Initial and cleared at the end of UnInitial.
        /// </summary>
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Every assignment, even of an unchanged value, recomputes the notify icon from this flag
        /// and IsMicrophoneOn. The setter does not raise VSIStatusChangedEvent;
        /// UpdateVSIStatusCheckAuthTokenOnly raises it right after assigning.
        /// </summary>
        public bool IsVSIAvailable
        {
            get { return _isVSIAvailable; }
            set
            {
                _isVSIAvailable = value;
                SyncNotifyIcon(_isVSIAvailable, IsMicrophoneOn, HasNewUpdatePackage);
            }
        }
        /// <summary>
        /// Private setter, changed only from Initial and OnSystemValueChanged.
        /// MicrophoneStatusChanged fires with the new value only while VSI is available, but the
        /// notify icon is refreshed in every case.
        /// </summary>
        public bool IsMicrophoneOn
        {
            get { return _isMicrophoneOn; }
            private set
            {
                _isMicrophoneOn = value;

                if (IsVSIAvailable)
                {
                    if (value)
                    {
                        MicrophoneStatusChanged?.Invoke(true);
                    }
                    else
                    {
                        MicrophoneStatusChanged?.Invoke(false);
                    }
                }
                SyncNotifyIcon(IsVSIAvailable, _isMicrophoneOn, HasNewUpdatePackage);
            }
        }
        /// <summary>
        /// Plain flag with no side effects. SyncUpdatePackagePrompt is the path that also informs
        /// the setting view model and the main window.
        /// </summary>
        public bool HasNewUpdatePackage
        {
            get { return _hasNewUpdatePackage; }
            set { _hasNewUpdatePackage = value; }
        }

        /// <summary>
        /// The feature switches stay false until the task started in InitialVSIEngine sets all
        /// seven to true.
        /// </summary>
        public bool TranslatorEnabled { get; private set; }
        public bool VoiceInputEnabled { get; private set; }
        public bool TransferEnabled { get; private set; }
        public bool TranscribeEditEnabled { get; private set; }
        public bool VoiceToTextEnabled { get; private set; }
        public bool TranslatingEnabled { get; private set; }
        public bool AiSubtitleEnabled { get; private set; }

        /// <summary>
        /// Outgoing hooks for the view layer. MainWindowEvent is a real event, while the others are
        /// public delegate fields, so assigning one with = replaces any earlier subscriber. Every
        /// caller here checks for null, so a missing handler turns a request into a no-op, and no
        /// caller in this class reads the bool? returned by ShowMessageDialogEvent.
        /// </summary>
        public event EventHandler<MainWindowEventArgs> MainWindowEvent;
        public Action<ChangeViewEventArgs> ChangeViewEvent;
        public Action<CloseViewEventArgs> CloseViewEvent;
        public Func<ChangeViewEventArgs, bool?> ShowMessageDialogEvent;
        public Func<Task<bool>> CheckFeaturesBeforeExitEvent;
        public Action<HintRowItem> WindowHintEvent;

        public Action<bool> MicrophoneStatusChanged;
        /// <summary>
        /// Raised by UpdateVSIStatusCheckAuthTokenOnly after IsVSIAvailable is set.
        /// ParseCommandLineArgPrivate also attaches one-shot handlers here to open a feature once a
        /// VSI status arrives.
        /// </summary>
        public Action<bool> VSIStatusChangedEvent;  //send to Addin
        #endregion initialize viewmodels

        #region 2024.10.22 Add for checking whether it is the first time to launch WELVORO
        /// <summary>
        /// Initialize, should be executed when launch the program.
        /// </summary>
        /// <param name="args">launch parameter</param>
        public void Initial(string args = null)
        {
            Logger.Instance.Info(ClassName, "Initial", "Begin");

            // A second call returns at once. UnInitial clears the flag so that Initial can run
            // again.
            if (IsInitialized)
            {
                Logger.Instance.Info(ClassName, "Initial", "Has been initialized!");
                return;
            }

            // Each subscription in this method removes the handler before adding it, so running
            // Initial again after UnInitial never leaves a handler attached twice.
            EvritraIDManager.Instance.UnSubscribeCallback(OnEvritraIDLogin, OnEvritraIDLogout);
            EvritraIDManager.Instance.SubscribeCallbackEvent(OnEvritraIDLogin, OnEvritraIDLogout);
            EvritraIDManager.Instance.RefreshTokenEvent -= OnEvritraIDRefreshToken;
            EvritraIDManager.Instance.RefreshTokenEvent += OnEvritraIDRefreshToken;
            // The ID instance is started on the thread pool and not awaited, so Initial carries on
            // while login state is still loading. Results arrive later through OnEvritraIDLogin,
            // OnEvritraIDLogout and OnEvritraIDRefreshToken.
            Task.Run(async () => { await EvritraIDManager.Instance.InitialEvritraIDInstance(); });

            //initial subtitle and translation module
            SpeechServiceManager.Instance.SendMessageToServiceEvent -= Instance_SendMessageToServiceEvent;
            // Outgoing speech service messages are forwarded to the voice engine by
            // Instance_SendMessageToServiceEvent.
            SpeechServiceManager.Instance.SendMessageToServiceEvent += Instance_SendMessageToServiceEvent;
            SpeechServiceManager.Instance.Initial();

            #region property changed event
            SystemPropertyChangedRiser.SystemPropertyChangedEvent -= OnSystemValueChanged;
            SystemPropertyChangedRiser.SystemPropertyChangedEvent += OnSystemValueChanged;
            SystemPropertyChangedRiser.AudioSessionCreated -= OnAudioSessionCreated;
            SystemPropertyChangedRiser.AudioSessionCreated += OnAudioSessionCreated;
            // Handlers are attached before the notifier is initialised. Reading the microphone
            // state goes through the IsMicrophoneOn setter, which refreshes the notify icon. On a
            // first run MicrophoneStatusChanged cannot fire here, because IsVSIAvailable is still
            // false.
            SystemPropertyChangedNotifierManager.Instance.Initial();
            SystemPropertyChangedNotifierManager.Instance.RegisterAudio();
            IsMicrophoneOn = DesktopSettings.AudioDevices.GetMicrophoneOn();
           
            #endregion

            #region client properties
            string enable = ClientConfigManager.Instance.Read("setting", "enable");

            Version clientVersion;
            // "enable" holds the version string saved by UpdateOOBEInfo. A client set up under
            // "2.0.48" is below OOBE_NEED_VERSION 2.0.49 and goes through setup again, and a
            // missing or unparsable value also leaves IsWELVOROEnabled false.
            if (!string.IsNullOrEmpty(enable)
                 && Version.TryParse(enable, out clientVersion)
                 && clientVersion >= OOBE_NEED_VERSION)
            {
                IsWELVOROEnabled = true;
            }

            // Language and endpoint both have to be non-empty, together with IsWELVOROEnabled, for
            // the engine path below to start.
            ProductLanguage = ClientConfigManager.Instance.Read("setting", "Language");
            ProductEndpoint = ClientConfigManager.Instance.Read("setting", "EndPoint");
            #endregion client properties

            ShowNotifyIcon();

            MeetingDeviceController.Instance.HidEvent -= Instance_MeetingDeviceEvent;
            MeetingDeviceController.Instance.HidEvent += Instance_MeetingDeviceEvent;
            // Meeting-device HID events arrive in Instance_MeetingDeviceEvent.
            MeetingDeviceController.Instance.Initial();

            // Example: "enable" at "2.0.49" with EndPoint and Language set takes the engine path,
            // and only this path passes the launch argument to ParseCommandLineArg. If any of the
            // three is missing, control goes to the OOBE branch, including for an enabled client
            // that lacks an endpoint or language.
            if (IsWELVOROEnabled && !string.IsNullOrEmpty(ProductEndpoint) && !string.IsNullOrEmpty(ProductLanguage))
            {
                InitialVSIEngine("Initial");

                #region support command line
                ParseCommandLineArg(args);
                #endregion support command line
            }
            else
            {
                // On this path the argument only matters when it is "welvoro:silent" (any case), which
                // delays setup and starts the reminder timer instead.
                bool showOOBE = CheckShowOOBEOrNot(IsWELVOROEnabled, args);
                Logger.Instance.Info(ClassName, "Initial", $"showOOBE={showOOBE}.");
                if (showOOBE)
                {
                    ShowOOBEWindow();
                }
                else
                {
                    Logger.Instance.Info(ClassName, "Initial", $"Begin WriteAndReadOOBEConf and StartOOBETimer");
                    // WriteAndReadOOBEConf has to run before StartOOBETimer, because the timer
                    // takes OOBE_TimeValue as its interval and tests OOBE_IntervalCheck in its
                    // handler.
                    WriteAndReadOOBEConf();
                    StartOOBETimer();
                    Logger.Instance.Info(ClassName, "Initial", $"End WriteAndReadOOBEConf and StartOOBETimer");
                }
            }

            AddinManager.Instance.InitialedEvent -= OnAddinInitialed;
            AddinManager.Instance.InitialedEvent += OnAddinInitialed;

            // The handler is attached before the add-in manager is initialised with the current
            // theme name.
            AddinManager.Instance.Initial(ThemeManager.AppTheme.ToString());

            // The flag is set only after every step has run. If an earlier step throws,
            // IsInitialized stays false and a later call runs the whole sequence again.
            IsInitialized = true;

            Logger.Instance.Info(ClassName, "Initial", "End");
        }

        /// <summary>
        /// Loads the three OOBE reminder values from the "setting" section and writes defaults for
        /// missing ones, and does nothing once the client is enabled. Example: a first launch with
        /// no keys ends with "2,4,7,14,30", 3600000 and 0, both in memory and on disk.
        /// </summary>
        private void WriteAndReadOOBEConf()
        {
            Logger.Instance.Info(ClassName, "WriteAndReadOOBEConf", $"Begin WriteAndReadOOBEConf");
            if (!IsWELVOROEnabled) //shouldn show OOBE
            {
                try
                {
                    OOBE_IntervalCheck = ClientConfigManager.Instance.Read("setting", "IntervalCheck");
                    string strOOBETimeValue = ClientConfigManager.Instance.Read("setting", "TimeValue");
                    // An empty value means 0. A non-numeric value makes int.Parse throw, and the
                    // catch below turns that into the same defaults as a first launch.
                    OOBE_TimeValue = string.IsNullOrEmpty(strOOBETimeValue) ? 0 : int.Parse(strOOBETimeValue);
                    string strOOBECurrentTime = ClientConfigManager.Instance.Read("setting", "CurrentTime");
                    OOBE_CurrentTime = string.IsNullOrEmpty(strOOBECurrentTime) ? 0 : int.Parse(strOOBECurrentTime);
                    Logger.Instance.Info(ClassName, "WriteAndReadOOBEConf", $"Read config file,get OOBE_IntervalCheck={OOBE_IntervalCheck},OOBE_TimeValue={OOBE_TimeValue},OOBE_CurrentTime={OOBE_CurrentTime}.");
                }
                catch (Exception ex)
                {
                    // Null here forces the default interval list to be written below.
                    OOBE_IntervalCheck = null;
                    OOBE_TimeValue = 0;
                    OOBE_CurrentTime = 0;
                    Logger.Instance.Error(ClassName, "WriteAndReadOOBEConf", $"Read config file,get exception={ex.Message},set OOBE_IntervalCheck={OOBE_IntervalCheck},OOBE_TimeValue={OOBE_TimeValue},OOBE_CurrentTime={OOBE_CurrentTime}.");
                }

                // Only null triggers the default; an empty string read from the config is kept as
                // it is.
                if (OOBE_IntervalCheck == null) // first time launch
                {
                    ClientConfigManager.Instance.Write("setting", "IntervalCheck", "2,4,7,14,30");
                    OOBE_IntervalCheck = "2,4,7,14,30";
                }

                // A stored 0 is treated like a missing value and replaced by 3600000 ms.
                if (OOBE_TimeValue == 0)
                {
                    ClientConfigManager.Instance.Write("setting", "TimeValue", 3600000.ToString());
                    OOBE_TimeValue = 3600000;
                }
                if (OOBE_CurrentTime == 0)
                {
                    // Writes 0 back so the CurrentTime key exists on disk after the first launch.
                    ClientConfigManager.Instance.Write("setting", "CurrentTime", 0.ToString());
                    OOBE_CurrentTime = 0;
                }

                Logger.Instance.Error(ClassName, "WriteAndReadOOBEConf", $"After checking null,OOBE_IntervalCheck={OOBE_IntervalCheck},OOBE_TimeValue={OOBE_TimeValue},OOBE_CurrentTime={OOBE_CurrentTime}.");
            }
            Logger.Instance.Info(ClassName, "WriteAndReadOOBEConf", $"End WriteAndReadOOBEConf");
        }
        /// <summary>
        /// Arms a single reminder tick. AutoReset is false, so the handler runs once per timer, and
        /// each launch that stays open for the full interval adds one to CurrentTime and saves it.
        /// Example with the defaults: CurrentTime is read as 1, an hour passes, it becomes 2, and
        /// "2" is in "2,4,7,14,30", so the confirm dialog is raised. A resulting value of 3 would
        /// raise nothing.
        /// </summary>
        private void StartOOBETimer()
        {
            try
            {
                Logger.Instance.Info(ClassName, "StartOOBETimer", $"Begin StartOOBETimer");
                // Zero is left when the client is enabled and WriteAndReadOOBEConf skipped its
                // reads; in that case the interval falls back to 10000 ms.
                int interval = OOBE_TimeValue == 0 ? 10000 : OOBE_TimeValue;
                _OOBEStartTimer = new Timer(interval);
                _OOBEStartTimer.Elapsed += ((s, e) =>
                {
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so the dialog
                    // delegate below is invoked off the UI thread and the view's handler has to
                    // marshal if it needs to.
                    OOBE_CurrentTime++; //after one hour, will check if it should open confirm page
                    ClientConfigManager.Instance.Write("setting", "CurrentTime", OOBE_CurrentTime.ToString());
                    // Split yields exact string tokens, so the match is on whole numbers: 14
                    // matches, but 1 or 4 do not match inside "14". When the list is still the
                    // empty string, Split gives a single empty token and no count matches.
                    if (OOBE_IntervalCheck.Split(',').Contains(OOBE_CurrentTime.ToString()))
                    {
                        if (ShowMessageDialogEvent != null)
                        {
                            ShowMessageDialogEvent?.Invoke(new ChangeViewEventArgs
                            {
                                ToView = ViewType.OpenOOBEConfirm,
                                Data = "OpenOOBEConfirm",
                                Title = StringResources.ContextMenu_Title,
                                MainMessage = StringResources.Dialog_CompleteOOBE_Confirm_Msg,
                                YesBtn_Text = StringResources.CompleteOOBE_ConfirmWindow_OK,
                                NoBtn_Text = StringResources.CompleteOOBE_ConfirmWindow_Cancel
                            });
                        }
                        // The reference is dropped only after a hit; without a hit the field keeps
                        // the stopped timer.
                        _OOBEStartTimer = null;
                        Logger.Instance.Info(ClassName, "StartOOBETimer", $"set timer _OOBEStartTimer null.");
                    }
                });
                // Setting Enabled to true already starts the timer, so the Start call repeats the
                // same effect.
                _OOBEStartTimer.AutoReset = false;
                _OOBEStartTimer.Enabled = true;
                _OOBEStartTimer.Start();
                Logger.Instance.Info(ClassName, "StartOOBETimer", $"End StartOOBETimer");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StartOOBETimer", $"Exception=" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Un-Initialize, should be executed before exist the program.
        /// </summary>
        public async void UnInitial()
        {
            // Because this is async void, callers cannot await it, and the stops below may still
            // be running when the caller moves on. The four features are stopped one after another
            // before their services are torn down, and IsInitialized is cleared last.
            Logger.Instance.Info(ClassName, "UnInitial", "Begin");

            await SpeechServiceManager.Instance.StopTranslation();
            await SpeechServiceManager.Instance.StopEasyTranslation();
            await SpeechServiceManager.Instance.StopSubtitle();
            await SpeechServiceManager.Instance.StopVoiceinput();
            SpeechServiceManager.Instance.SendMessageToServiceEvent -= Instance_SendMessageToServiceEvent;
            SpeechServiceManager.Instance.UnInitial();

            // Detaches the engine handler that InitialVSIEngine added, before the engine is
            // un-initialised.
            VoiceEngineController.Instance.EngineEvent -= Instance_EngineEvent;
            VoiceEngineController.Instance.Unintial();

            SystemPropertyChangedRiser.SystemPropertyChangedEvent -= OnSystemValueChanged;
            SystemPropertyChangedRiser.AudioSessionCreated -= OnAudioSessionCreated;
            SystemPropertyChangedNotifierManager.Instance.UnInitial();

            AddinManager.Instance.InitialedEvent -= OnAddinInitialed;
            AddinManager.Instance.UnInitial();

            IsInitialized = false;
            Logger.Instance.Info(ClassName, "UnInitial", "End");
        }

        /// <summary>
        /// Enable subtitle
        /// </summary>
        public void ActivateSubtitle()
        {
            try
            {
                // Like the other Activate methods, this shows the OOBE window instead of the
                // feature while IsWELVOROEnabled is false. Exceptions from the view's handler are
                // logged, not rethrown.
                Logger.Instance.Info(ClassName, "ActivateSubtitle", "Begin");

                if (!IsWELVOROEnabled)
                {
                    ShowOOBEWindow();
                    return;
                }

                if (ChangeViewEvent != null)
                {
                    var e = new ChangeViewEventArgs
                    {
                        ToView = ViewType.Subtitle
                    };

                    ChangeViewEvent(e);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ActivateSubtitle", "Failed for {0}", ex.Message);
            }
        }

        /// <summary>
        /// Disable subtitle
        /// </summary>
        public void DeactivateSubtitle()
        {
            try
            {
                Logger.Instance.Info(ClassName, "DeactivateSubtitle", "Begin");

                // Even closing is gated: while the client is not enabled, the OOBE window opens
                // and the subtitle view is not closed.
                if (!IsWELVOROEnabled)
                {
                    ShowOOBEWindow();
                    return;
                }

                if (CloseViewEvent != null)
                {
                    var e = new CloseViewEventArgs
                    {
                        CloseView = ViewType.Subtitle
                    };

                    CloseViewEvent(e);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "DeactivateSubtitle", "Failed for {0}", ex.Message);
            }
        }

        /// <summary>
        /// Enable voice input.
        /// </summary>
        public void ActivateVoiceInput()
        {
            try
            {
                if (!IsWELVOROEnabled)
                {
                    ShowOOBEWindow();
                    return;
                }

                // While translation is running, FromView tells the view that voice input is
                // starting from translation; otherwise FromView is NULL.
                bool isShowToast = SpeechServiceManager.Instance.TranslationStatus == SpeechServiceStatus.Running;

                Logger.Instance.Info(ClassName, "ActivateVoiceInput", "Begin and should show toast is {0}", isShowToast);

                if (ChangeViewEvent != null)
                {
                    var e = new ChangeViewEventArgs
                    {
                        Placement = EM_Placement.Screen,
                        ToView = ViewType.VoiceInputMothed,
                        FromView = isShowToast ? ViewType.VoiceInputFromTranslation : ViewType.NULL
                    };

                    ChangeViewEvent(e);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ActivateVoiceInput", "Failed for {0}", ex.Message);
            }
        }

        /// <summary>
        /// Disable voice input.
        /// </summary>
        public void DeactivateVoiceInput()
        {
            // Unlike DeactivateSubtitle, this close is neither gated on IsWELVOROEnabled nor
            // wrapped in a try block, so an exception from the handler reaches the caller.
            if (CloseViewEvent != null)
            {
                var e = new CloseViewEventArgs
                {
                    CloseView = ViewType.VoiceInputMothed
                };

                CloseViewEvent(e);
            }
        }

        public void ActivateTranscribeMain(ViewType viewType, bool isStart = false, bool isTranslation = true, object obj = null)
        {
            if (!IsWELVOROEnabled)
            {
                ShowOOBEWindow();
                return;
            }
            // Only AiSubtitle and TranscribeMain pass through unchanged. Any other value, for
            // example SettingView, becomes TranscribeMainFromTaskbar.
            var type = viewType == ViewType.AiSubtitle ? ViewType.AiSubtitle : (viewType == ViewType.TranscribeMain ? ViewType.TranscribeMain : ViewType.TranscribeMainFromTaskbar);
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs
            {
                ToView = type,
                IsStartTranslating = isStart,
                IsTranslation = isTranslation,
                Data = obj
            });
        }
        public void ActivateSubtitleDirectly(bool isStart = false)
        {
            if (!IsWELVOROEnabled)
            {
                ShowOOBEWindow();
                return;
            }
            // IsTranslation is always false here, which sets this subtitle-only request apart from
            // ActivateTranscribeMain.
            var type = ViewType.SubtitleDirectly;
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs
            {
                ToView = type,
                IsStartTranslating = isStart,
                IsTranslation = false
            });
        }

        /// <summary>
        /// Enable non-modal setting view from client window.
        /// </summary>
        public void ActivateSetting(ViewType fromView, ViewType subView)
        {
            if (!IsWELVOROEnabled)
            {
                ShowOOBEWindow();
                return;
            }

            // subView selects the page inside the setting view, and fromView records which view
            // opened it.
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs
            {
                FromView = fromView,
                ToView = ViewType.SettingView,
                SettingSubView = subView,
                Placement = EM_Placement.Screen
            });
        }

        /// <summary>
        /// Disable setting view from client window.
        /// </summary>
        public void DeactivateSetting()
        {
            CloseViewEvent?.Invoke(new CloseViewEventArgs { CloseView = ViewType.SettingView });
        }

        public void ShowStoreProduct()
        {
            // Not gated on IsWELVOROEnabled, and the request always names SettingView as its
            // origin.
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs()
            {
                FromView = ViewType.SettingView,
                ToView = ViewType.StoreProduct,
                Placement = EM_Placement.Screen
            });
        }

        /// <summary>
        /// Show notify icon for voice client window.
        /// </summary>
        public void ShowNotifyIcon()
        {
            // The notify-icon helpers below raise MainWindowEvent with a type and an optional
            // argument; nothing happens when no handler is attached.
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs { Type = MainWindowEventType.ShowNotifyIcon });
        }

        /// <summary>
        /// Change notify icon for voice client window
        /// </summary>
        public void ChangeNotifyIcon(VSIStatusType iconType)
        {
            // Reached from SyncNotifyIcon whenever IsVSIAvailable or IsMicrophoneOn is assigned.
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.ChangeNotifyIcon,
                Args = iconType
            });
        }

        public void ChangeNotifyIconText_LeftBtn(string text)
        {
            // Reached from HandleLeftBtnStartItemChangedEvent, with the text already defaulted to
            // "Menu".
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.ChangeNotifyIconTextLeftBtn,
                Args = text
            });
        }

        public void ChangeNotifyIconText_RightBtn(string text)
        {
            // Reached from HandleRightBtnStartItemChangedEvent, with the text already defaulted to
            // "Menu".
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.ChangeNotifyIconTextRightBtn,
                Args = text
            });
        }

        /// <summary>
        /// Show notify icon context menu for voice client window.
        /// </summary>
        public void ShowNotifyIconContextMenu()
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs { Type = MainWindowEventType.ShowNotifyIconContextMenu });
        }

        public void ChangeNotifyIconContextMenu()
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs { Type = MainWindowEventType.ChangeNotifyIconContentxMenu });
        }

        /// <summary>
        /// Show OOBE window of voice client
        /// </summary>
        public void ShowOOBEWindow()
        {
            // Target of every IsWELVOROEnabled gate in this class and of the OOBE branch of
            // Initial.
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.ShowOOBE
            });
        }

        public void ShowSavedFileDirectory()
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.ShowSavedFileDirectory
            });
        }

        public void ShowOOBEWindowFromSettings()
        {
            Logger.Instance.RefreshLogLevel();

            // InitAppdata is given the local app-data folder, a three-part version such as
            // "2.0.49", and the channel from the registry, falling back to "welvoro". This happens
            // before the setup window opens.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra\\WELVORO\\");
            Version version = Assembly.GetEntryAssembly().GetName().Version;

            string channel = null;
            // OpenSubKey returns null when the key is absent, and the null check then leads to the
            // same default as a missing or empty value.
            var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Evritra\WELVORO");
            if (key != null)
            {
                channel = key.GetValue("ProductChannel") as string;
            }

            if (string.IsNullOrEmpty(channel))
            {
                channel = "welvoro";
            }
            NativeWrapper.InitAppdata(folder, "WELVORO", $"{version.Major}.{version.Minor}.{version.Build}", channel);

            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.ShowOOBEFromSettings
            });
        }

        /// <summary>
        /// Exit the voice client window
        /// </summary>
        public void ExitApplication(bool checkBeforeExit = true)
        {
            // The view receives checkBeforeExit as Args and decides what the flag means.
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.CloseClient,
                Args = checkBeforeExit
            });
        }

        public void ShowAccountInfoWindow(Window owner)
        {
            // Sender carries the owner window passed in by the caller.
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs
            {
                FromView = ViewType.TVSSetting,
                ToView = ViewType.AccountInfo,
                Sender = owner
            });
        }

        public void ShowSourceLibaraiesWindow()
        {
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs
            {
                FromView = ViewType.MainSetting,
                ToView = ViewType.SourceLibrary
            });
        }

        public void ShowActivationCodeWindow(Window owner)
        {
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs
            {
                FromView = ViewType.SettingView,
                ToView = ViewType.ActivationCode,
                Sender = owner
            });
        }

        public void CloseActivationCodeWindow()
        {
            CloseViewEvent?.Invoke(new CloseViewEventArgs
            {
                CloseView = ViewType.ActivationCode
            });
        }

        public void ShowRatingPromptWindow()
        {
            ChangeViewEvent?.Invoke(new ChangeViewEventArgs
            {
                ToView = ViewType.RatingPrompt
            });
        }

        public void SwitchMicrophoneStatus()
        {
            // Asks the system for the opposite of the cached state. IsMicrophoneOn is not touched
            // here and changes only when OnSystemValueChanged reports a new value.
            DesktopSettings.AudioDevices.MicrophoneToggle(!IsMicrophoneOn);
        }

        public bool HandleVoIPChangedEvent(bool enable)
        {
            Logger.Instance.Info(ClassName, "HandleVoIPChangedEvent", $"Begin, VoIP={enable}.");
            // Returns whatever the hot key manager reports for starting or stopping VoIP; false is
            // only the starting value.
            bool bResult = false;
            if (enable)
            {
                bResult = HotKeyManager.Instance.StartVoIP();
            }
            else
            {
                bResult = HotKeyManager.Instance.StopVoIP();
            }
            Logger.Instance.Info(ClassName, "HandleVoIPChangedEvent", $"End, VoIP={bResult}.");

            return bResult;
        }

        public void WindowHintChanged(HintRowItem hintRow)
        {
            WindowHintEvent?.Invoke(hintRow);
        }

        public void HandleLeftBtnStartItemChangedEvent(string startConfig)
        {
            Logger.Instance.Info(ClassName, "HandleLeftBtnStartItemChangedEvent", "Begin, startConfig=" + startConfig + ".");
            // A null or empty choice falls back to "Menu" before it reaches the notify icon text.
            if (string.IsNullOrEmpty(startConfig))
            {
                startConfig = "Menu";
            }

            ChangeNotifyIconText_LeftBtn(startConfig);
            Logger.Instance.Info(ClassName, "HandleLeftBtnStartItemChangedEvent", "End, startConfig=" + startConfig + ".");
        }

        public void HandleRightBtnStartItemChangedEvent(string startConfig)
        {
            Logger.Instance.Info(ClassName, "HandleRightBtnStartItemChangedEvent", "Begin, startConfig=" + startConfig + ".");
            // Same defaulting as the left button, applied to the right-button text.
            if (string.IsNullOrEmpty(startConfig))
            {
                startConfig = "Menu";
            }

            ChangeNotifyIconText_RightBtn(startConfig);
            Logger.Instance.Info(ClassName, "HandleRightBtnStartItemChangedEvent", "End, startConfig=" + startConfig + ".");
        }

        /// <summary>
        /// Update voice client properties of OOBE.
        /// </summary>
        public void UpdateOOBEInfo(bool isWELVOROEnabled, string endpoint)
        {
            IsWELVOROEnabled = isWELVOROEnabled;
            ProductEndpoint = endpoint;
            Version version = Assembly.GetEntryAssembly().GetName().Version;
            String strVersion = $"{version.Major}.{version.Minor}.{version.Build}";
            ClientConfigManager.Instance.Write("setting", "enable", strVersion);
            ClientConfigManager.Instance.Write("setting", "EndPoint", ProductEndpoint);
        }

        #region update VSI status
        /// <summary>
        /// VSI counts as available exactly when the token is non-empty, and vsiEvritraID is only
        /// logged. The property assignment refreshes the notify icon first, then
        /// VSIStatusChangedEvent carries the same value to subscribers, among them the one-shot
        /// command-line handlers.
        /// </summary>
        private void UpdateVSIStatusCheckAuthTokenOnly(string sender, string authToken,string vsiEvritraID)
        {
            if (string.IsNullOrEmpty(authToken))
            {
                IsVSIAvailable = false;
                VSIStatusChangedEvent?.Invoke(IsVSIAvailable);

                Logger.Instance.Info(ClassName, "UpdateVSIStatusCheckAuthTokenOnly", "IsVSIAvailable=false, because authToken is null or empty, vsiEvritraID=" + vsiEvritraID + ".");

                return;
            }
            IsVSIAvailable = true;
            VSIStatusChangedEvent?.Invoke(IsVSIAvailable);
            Logger.Instance.Info(ClassName, "UpdateVSIStatusCheckAuthTokenOnly", "IsVSIAvailable=true, vsiEvritraID=" + vsiEvritraID + ".");
        }

        /// <summary>
        /// Setup is shown only when the client is not enabled and the start argument is not
        /// "welvoro:silent". That comparison ignores case, unlike the switch in
        /// ParseCommandLineArgPrivate.
        /// </summary>
        private bool CheckShowOOBEOrNot(bool enable, string startupArg)
        {
            Logger.Instance.Info(ClassName, "CheckShowOOBEOrNot", $"enable={enable}, startupArg={startupArg}.");

            bool showThisTime;

            // An enabled client never shows setup from here. Initial reaches this only when the
            // engine did not start, which also covers an enabled client that is missing its
            // endpoint or language.
            if (enable)
            {
                showThisTime = false;
                Logger.Instance.Info(ClassName, "CheckShowOOBEOrNot", $"showThisTime={showThisTime}, because voiceEnable=true.");

                return showThisTime;
            }

            if (startupArg != null && startupArg.Equals("welvoro:silent", StringComparison.OrdinalIgnoreCase))
            {
                showThisTime = false;
                Logger.Instance.Info(ClassName, "CheckShowOOBEOrNot", $"showThisTime={showThisTime}, because startupArg={startupArg}.");

                return showThisTime;
            }

            showThisTime = true;
            
            return showThisTime;
        }
        #endregion

        /// <summary>
        /// Must run before anything reads SettingViewModelInstance: the task started by
        /// InitialVSIEngine, InitSettings, SyncUpdatePackagePrompt and meeting-device events.
        /// Calling it again replaces every instance with a new one.
        /// </summary>
        public void CreateViewModelInstances()
        {
            Logger.Instance.Info(ClassName, "CreateViewModelInstances", $"Begin");
            SettingViewModelInstance = new SettingViewModel();
            VoiceInputViewModelInstance = new VoiceInputViewModel();
            OOBEViewModelInstance = new OOBEViewModel();


            HistoryItemViewModelInstance = new HistoryItemViewModel();
            HistoryEditViewModelInstance = new HistoryEditViewModel();


            TranscribeMainViewModelInstance = new TranscribeMainViewModel();
            TranslateViewModelInstance = new TranslateViewModel();
            EasyTranslatorViewModelInstance = new EasyTranslatorViewModel();
            NoteEditorViewModelInstance = new NoteEditorViewModelPartial();
            Logger.Instance.Info(ClassName, "CreateViewModelInstances", $"End");
        }

        public void QueryAppSettings()
        {
            Logger.Instance.Info(ClassName, "QueryAppSettings", "Begin ");

            try
            {
                var message = new ClientMessage();
                message.Msg = "Property";
                message.Command = "Property_Query";
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "QueryAppSettings", "Failed for {0}", ex.Message);
            }

            Logger.Instance.Info(ClassName, "QueryAppSettings", "End");
        }

        #region silent check

        /// <summary>
        /// sourceName is compared lower-cased, so "Microphone" and "MICROPHONE" both match. Zero
        /// means off and any other value, such as 1 or 100, means on. Other source names are
        /// ignored.
        /// </summary>
        private void OnSystemValueChanged(string sourceName, int value)
        {
            if (sourceName.ToLower() == "microphone")
            {
                if (value == 0)
                {
                    IsMicrophoneOn = false;
                }
                else
                {
                    IsMicrophoneOn = true;
                }

            }
        }

        private void OnAudioSessionCreated(string identifier, AudioSessionState state)
        {
            #region silent check
            Logger.Instance.Debug(ClassName, "OnAudioSessionCreated", $"state={state}, id={identifier}");

            // All three conditions must hold: the session became active, the recognition engine is
            // not Inactive, and MeetingNotify is on. MeetingNotify defaults to "true" when absent
            // and is compared ignoring case.
            if (state == AudioSessionState.AudioSessionStateActive 
                                        && VoiceRecognizeController.Instance.CuiEngineStatus != CUIEngineStatus.Inactive
                                        && ClientConfigManager.Instance.Read("setting", "MeetingNotify", "true").Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                foreach (string app in _alertApps)
                {
                    // Contains is a case-sensitive substring test, so an identifier holding a full
                    // path that ends in one of the names also matches. The break limits each
                    // session event to a single dialog.
                    if (identifier.Contains(app))
                    {
                        Logger.Instance.Info(ClassName, "OnAudioSessionCreated", app+" is running");
                        ShowMessageDialogEvent?.Invoke(new ChangeViewEventArgs
                        {
                            ToView = ViewType.OpenMeetingNotify,
                            Data = "OpenMeetingNotify",
                            Title = StringResources.MeetingNotify_Title,
                            MainMessage = StringResources.Dialog_MeetingNotify_Confirm_Msg
                        });
                        break;
                    }
                } 
            }
            #endregion silent
        }

        #endregion

        /// <summary>
        /// Gate used by the command-line feature cases. When the client is not enabled, it shows
        /// the OOBE window; when there is no network, it queues a toast with the error text. Either
        /// way it returns false.
        /// </summary>
        private bool CheckClientStatus()
        {
            if (!IsWELVOROEnabled)
            {
                ShowOOBEWindow();
                Logger.Instance.Info(ClassName, "CheckClientStatus", $"False. IsWELVOROEnabled={IsWELVOROEnabled}.");
                return false;
            }
            else if (!NetworkHelper.CheckNet())
            {
                // BeginInvoke only queues the toast, so false reaches the caller before the toast
                // appears.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ViewModelManager.Instance.ShowMessageDialogEvent?.Invoke(new ChangeViewEventArgs
                    {
                        ToView = ViewType.CustomToast,
                        MainMessage = NetworkHelper.GetErrorDesc()
                    });
                }));

                Logger.Instance.Info(ClassName, "CheckClientStatus", "False. CheckNet=false.");
                return false;
            }
            return true;
        }

        public async Task<bool> CheckFeaturesBeforeExit()
        {
            // With no handler attached, exit is allowed; otherwise the handler's answer is
            // returned.
            if (Instance.CheckFeaturesBeforeExitEvent != null)
            {
                return await Instance.CheckFeaturesBeforeExitEvent();
            }
            else
            {
                return true;
            }
        }

        public void ParseCommandLineArg(string args)
        {
            // The lock makes a second call wait until the first finishes. One-shot handlers
            // attached inside run later, outside this lock.
            lock (_commandLine_Mutex)
            {
                Logger.Instance.Info(ClassName, "ParseCommandLineArg", "commandline parameter={0}", args);
                ParseCommandLineArgPrivate(args);
            }
        }
        private void ParseCommandLineArgPrivate(string args)
        {
            Logger.Instance.Info(ClassName, "ParseCommandLineArgPrivate", "Begin, commandline parameter={0}", args);
            // The cases are case-sensitive exact strings, so "WELVORO:translation" falls through to
            // the default case and does nothing.
            switch (args)
            {
                // The silent argument does nothing on the engine path; it matters only in
                // CheckShowOOBEOrNot.
                case "welvoro:silent":
                    {
                        break;
                    }
                // No argument, an empty one and the restart argument all open the notify icon
                // context menu.
                case null:
                case "":
                case "welvoro:restart":
                    {
                        ShowNotifyIconContextMenu();
                        break;
                    }
                case "welvoro:translation":
                    {
                        // The feature cases share one pattern: check that the client is enabled
                        // and online, then open the feature at once if VSI is already available,
                        // or else attach a one-shot handler to VSIStatusChangedEvent. Removing
                        // before adding keeps a single copy even if the same argument arrives
                        // twice before the status changes.
                        if (!CheckClientStatus())
                        {
                            Logger.Instance.Error(ClassName, "ParseCommandLineArgPrivate", "Client is not ready.");
                            break;
                        }
                        if (IsVSIAvailable)
                        {
                            Logger.Instance.Info(ClassName, "ParseCommandLineArgPrivate", "VSIAuthSucceed, Call Translation function by commandline parameter");
                            ActivateTranscribeMain(ViewType.TranscribeMain);
                        }
                        else
                        {
                            //Subscribe to VSIAvailableEvent
                            Instance.VSIStatusChangedEvent -= HandleCommandLineArg_Translator;
                            Instance.VSIStatusChangedEvent += HandleCommandLineArg_Translator;
                        }
                        break;
                    }
                case "welvoro:subtitle":
                    {
                        if (!CheckClientStatus())
                        {
                            Logger.Instance.Error(ClassName, "ParseCommandLineArgPrivate", "Client is not ready.");
                            break;
                        }
                        if (IsVSIAvailable)
                        {
                            Logger.Instance.Info(ClassName, "ParseCommandLineArgPrivate", "VSIAuthSucceed, Call Subtitle function by commandline parameter");
                            ActivateSubtitleDirectly();
                        }
                        else
                        {
                            //Subscribe to VSIAvailableEvent
                            Instance.VSIStatusChangedEvent -= HandleCommandLineArg_Subtitle;
                            Instance.VSIStatusChangedEvent += HandleCommandLineArg_Subtitle;
                        }
                        break;
                    }
                case "welvoro:dictation":
                    {
                        if (!CheckClientStatus())
                        {
                            Logger.Instance.Error(ClassName, "ParseCommandLineArgPrivate", "Client is not ready.");
                            break;
                        }
                        if (IsVSIAvailable)
                        {
                            Logger.Instance.Info(ClassName, "ParseCommandLineArgPrivate", "VSIAuthSucceed, Call VoiceInput function by commandline parameter");
                            ActivateVoiceInput();
                        }
                        else
                        {
                            //Subscribe to VSIAvailableEvent
                            Instance.VSIStatusChangedEvent -= HandleCommandLineArg_VoiceInput;
                            Instance.VSIStatusChangedEvent += HandleCommandLineArg_VoiceInput;
                        }
                        break;
                    }
                case "newversiondetected":
                    {
                        // The update-detection arguments skip the client check and set the package
                        // flags directly.
                        SyncUpdatePackagePrompt(true);
                        break;
                    }
                case "newversionnotdetected":
                    {
                        SyncUpdatePackagePrompt(false);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            Logger.Instance.Info(ClassName, "ParseCommandLineArgPrivate", "End, commandline parameter={0}", args);
        }

        private void HandleCommandLineArg_Translator(bool vsiAvailable)
        {
            // One-shot: the handler removes itself before acting, so the feature opens on the next
            // VSIStatusChangedEvent only. The value the event carries is not consulted, and
            // ActivateTranscribeMain applies its own IsWELVOROEnabled gate.
            Instance.VSIStatusChangedEvent -= HandleCommandLineArg_Translator;

            Logger.Instance.Info(ClassName, "ParseCommandLineArgPrivate", "Call Translator function by commandline parameter");
            ActivateTranscribeMain(ViewType.TranscribeMain);
        }
        private void HandleCommandLineArg_Subtitle(bool vsiAvailable)
        {
            // Same one-shot pattern as the translator handler, opening subtitles through
            // ActivateSubtitleDirectly.
            Instance.VSIStatusChangedEvent -= HandleCommandLineArg_Subtitle;

            Logger.Instance.Info(ClassName, "ParseCommandLineArgPrivate", "Call Subtitle function by commandline parameter");
            ActivateSubtitleDirectly();
        }
        private void HandleCommandLineArg_VoiceInput(bool vsiAvailable)
        {
            // Same one-shot pattern, opening voice input through ActivateVoiceInput, which applies
            // its own gate.
            Instance.VSIStatusChangedEvent -= HandleCommandLineArg_VoiceInput;

            Logger.Instance.Info(ClassName, "HandleCommandLineArg_VoiceInput", "Call VoiceInput function by commandline parameter");
            ActivateVoiceInput();
        }

        public void InitSettings()
        {
            // Needs CreateViewModelInstances first, because SettingViewModelInstance is null until
            // then.
            Instance.SettingViewModelInstance.LoadSettingsFromConfig();
        }

        public void UWPAutoUpdateSettingChanged(bool isAutoUpdate)
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.UWPAutoUpdateSettingChanged,
                Args = isAutoUpdate
            });
        }

        public void UWPUpdateCheckManually()
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.UWPUpdateCheckManually,
            });
        }

        public void Win32AutoUpdateSettingChanged(bool isAutoUpdate)
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.Win32AutoUpdateSettingChanged,
                Args = isAutoUpdate
            });
        }

        public void Win32UpdateCheckManually()
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.Win32UpdateCheckManually,
            });
        }

        #region WebSocket server
        public void InitialVSIEngine(string sender)
        {
            // Attaches the engine handler and sets language and endpoint on both request agents on
            // the calling thread, then hands the feature flags and the engine start to the thread
            // pool. The method returns before the engine is initialised, and sender is used only
            // in the logs.
            Logger.Instance.Info(ClassName, "InitialVSIEngine", "Begin, sender=" + sender + ".");

            VoiceEngineController.Instance.EngineEvent -= Instance_EngineEvent;
            VoiceEngineController.Instance.EngineEvent += Instance_EngineEvent;

            // Set language and endpoint
            HttpRequestAgent.SetLanguage(ProductEndpoint, ProductLanguage);
            CuiRequestAgent.SetLanguage(ProductEndpoint, ProductLanguage, ServerType);

            #region initial features
            // Runs off the calling thread, so readers of the feature flags may see false until
            // this task has run.
            Task.Run(() =>
            {
                //initialize features
                TranscribeEditEnabled = true;
                TransferEnabled = true;
                TranslatorEnabled = true;
                VoiceInputEnabled = true;
                TranslatingEnabled = true;
                AiSubtitleEnabled = true;
                VoiceToTextEnabled = true;

                SettingViewModelInstance.UpdateBasicSettings();
                VoiceEngineController.Instance.Initial(IsWELVOROEnabled, ProductLanguage, ProductEndpoint);
            });
            #endregion
            Logger.Instance.Info(ClassName, "InitialVSIEngine", "End, sender=" + sender + ".");

        }



        private void Instance_EngineEvent(object sender, EngineEventArgs e)
        {
            if (e == null)
            {
                Logger.Instance.Info(ClassName, "Instance_EngineEvent", "Do nothing as engine event args is null.");
                return;
            }

            EngineEventType type = e.Type;
            // Event types without a case fall out of the switch and are ignored, as is a null args
            // object.
            switch (type)
            {
                case EngineEventType.RefreshToken:
                    {
                        EvritraIDManager.Instance.RefreshToken();
                        break;
                    }
                case EngineEventType.VoiceAssistantPropertyChanged:
                    {
                        // A property update copies the voice-to-text and transcribe settings to
                        // the speech service, stores the auth token for CuiRequestAgent, and then
                        // derives VSI availability from that token. Args of any other type are
                        // ignored.
                        var property = e.Args as VsiProperty;
                        if (property != null)
                        {
                            SpeechServiceManager.Instance.UpdateVoiceToTextConfig(property.VoiceToTextConfig);
                            SpeechServiceManager.Instance.UpdateTranscribeFiled(property.TranscribeField);
                            CuiRequestAgent.CuiToken = property.AuthToken;
                            UpdateVSIStatusCheckAuthTokenOnly("Instance_EngineEvent", property.AuthToken, property.EvritraID);
                        }
                        break;
                    }
                case EngineEventType.VoiceAssistantMessage:
                    {
                        var serviceMessage = e.Args as ServiceMessage;
                        if (serviceMessage != null)
                        {
                            HandleEngineMessage(serviceMessage);
                        }
                        break;
                    }
            }
        }

        public void UpdateEvritraIDInfo(EvritraIDData data, string command)
        {
            // Forwards ID data together with a command string that names the change.
            VoiceEngineController.Instance.HandleEvritraIDChangedEvent(data, command);
        }

        private void OnEvritraIDLogin(string st, int errorCode)
        {
            // Only error codes 1 and 2 forward login data to the engine; any other code is
            // dropped.
            if (errorCode == 1 || errorCode == 2)
            {
                EvritraIDData data = EvritraIDManager.Instance.GetEvritraIDData();
                UpdateEvritraIDInfo(data, "EvritraID_Login");
            }
        }


        private void OnEvritraIDLogout(int errorCode)
        {
            Logger.Instance.Info(ClassName, "OnEvritraIDLogout", $"Begin and Errorcode = {errorCode}");
            // Only error code 1 forwards logout data; any other code is only logged.
            if (errorCode == 1)
            {
                EvritraIDData data = EvritraIDManager.Instance.GetEvritraIDData();
                UpdateEvritraIDInfo(data, "EvritraID_Logout");
            }
            Logger.Instance.Info(ClassName, "OnEvritraIDLogout", "End");
        }

        private void OnEvritraIDRefreshToken(int errorCode)
        {
            // A token refresh forwards the current data whatever the error code.
            EvritraIDData data = EvritraIDManager.Instance.GetEvritraIDData();
            UpdateEvritraIDInfo(data, "EvritraID_Update");
        }
        #endregion

        #region  Power change event
        public void OnPowerEvent(int eventType, IntPtr eventData)
        {
            // Only four power broadcast codes have cases, and any other is ignored. The
            // setting-change case reads a POWERBROADCAST_SETTING structure from eventData and logs
            // its Data value only when it is 0, 1 or 2.
            switch (eventType)
            {
                case (int)NativeHelper.WM_POWERBROADCAST.PBT_POWERSETTINGCHANGE:
                    {
                        NativeHelper.POWERBROADCAST_SETTING ps = (NativeHelper.POWERBROADCAST_SETTING)Marshal.PtrToStructure(eventData, typeof(NativeHelper.POWERBROADCAST_SETTING));
                        if (ps.Data == 0)
                        {
                            Logger.Instance.Info(ClassName, "OnPowerEvent", "Monitor Power Off");
                        }
                        else if (ps.Data == 1)
                        {
                            Logger.Instance.Info(ClassName, "OnPowerEvent", "Monitor Power On");
                        }
                        else if (ps.Data == 2)
                        {
                            Logger.Instance.Info(ClassName, "OnPowerEvent", "Monitor Power Dimm");
                        }
                        break;
                    }
                case (int)NativeHelper.WM_POWERBROADCAST.PBT_APMSUSPEND:
                    {
                        Logger.Instance.Info(ClassName, "OnPowerEvent", "eventType=PBT_APMSUSPEND");
                        // On suspend, transcription stops before the Inactive status is tracked.
                        // Resume tracks Active but does not restart transcription.
                        VoiceRecognizeController.Instance.TranscribeStop();
                        LudpWapper.Instance.TrackProductStatus("StatusChange", "Inactive");
                        return;
                    }
                case (int)NativeHelper.WM_POWERBROADCAST.PBT_APMSTANDBY:
                    {
                        Logger.Instance.Info(ClassName, "OnPowerEvent", "eventType=PBT_APMSTANDBY");
                        return;
                    }
                case (int)NativeHelper.WM_POWERBROADCAST.PBT_APMRESUMESUSPEND:
                    {
                        Logger.Instance.Info(ClassName, "OnPowerEvent", "eventType=PBT_APMRESUMESUSPEND");
                        LudpWapper.Instance.TrackProductStatus("StatusChange", "Active");
                        return;
                    }

            }

        }
        #endregion

        #region transcribe process messages
        private void Instance_SendMessageToServiceEvent(object sender, ClientMessage message)
        {
            // Client messages from the speech service go to the engine, and the engine's replies
            // come back through Instance_EngineEvent and HandleEngineMessage.
            VoiceEngineController.Instance.HandleClientMessage(message);
        }

        private void HandleEngineMessage(ServiceMessage message)
        {
            // Routes on the Msg string with case-sensitive matching, and an unknown value is
            // dropped. Each process call receives 0 as its second argument.
            switch (message.Msg)
            {
                case "Translation":
                    {
                        SpeechServiceManager.Instance.ProcessTranslationMessage(message, 0);
                        break;
                    }
                case "EasyTranslation":
                    {
                        SpeechServiceManager.Instance.ProcessEasyTranslationMessage(message, 0);
                        break;
                    }
                case "VoiceInput":
                    {
                        SpeechServiceManager.Instance.ProcessVoiceinputMessage(message, 0);
                        break;
                    }
                case "Subtitle":
                    {
                        SpeechServiceManager.Instance.ProcessSubtitleMessage(message, 0);
                        break;
                    }
                case "Others":
                    {
                        SpeechServiceManager.Instance.ProcessOtherMessage(message, 0);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        #endregion

        #region Meeting device events

        private void Instance_MeetingDeviceEvent(HidEventType evt, int value)
        {
            // Only a DEVICE event with value 254 is acted on, and only when HIKey is set. HIKey's
            // first item chooses the view, and an unlisted string keeps the Menu default.
            if (evt == HidEventType.DEVICE && value == 254)
            {
                if (SettingViewModelInstance.HIKey != null)
                {
                    ViewType viewType = ViewType.Menu;
                    switch (SettingViewModelInstance.HIKey.Item1)
                    {
                        case "Menu":
                            viewType = ViewType.Menu;
                            break;
                        case "Translator":
                            viewType = ViewType.Translator;
                            break;
                        case "VoiceInput":
                            viewType = ViewType.VoiceInputMothed;
                            break;
                    }
                    ChangeViewEvent?.Invoke(new ChangeViewEventArgs
                    {
                        ToView = viewType
                    });
                }
            }
        }

        #endregion

        #region check update

        public void HasNewUpdatePackageChanged(bool hasNewUpdatePackage)
        {
            MainWindowEvent?.Invoke(this, new MainWindowEventArgs
            {
                Type = MainWindowEventType.HasNewUpdatePackage,
                Args = hasNewUpdatePackage
            });
        }

        public void SyncUpdatePackagePrompt(bool hasNewPackage)
        {
            // Keeps the manager flag and the setting view model flag in step and notifies the main
            // window; the notify icon is not recomputed here.
            Logger.Instance.Info(ClassName, "SyncUpdatePackagePrompt", $"HasNewPackage={hasNewPackage}.");
            HasNewUpdatePackage = hasNewPackage;
            SettingViewModelInstance.HasNewUpdatePackage = hasNewPackage;
            HasNewUpdatePackageChanged(hasNewPackage);
        }

        private void SyncNotifyIcon(bool? isVSIAvailable, bool isMicrophoneOn, bool hasNewPackage)
        {
            // Maps to one of three icon states. Example: available with the microphone off gives
            // VSIAvailableMicrophoneMute. Null or false availability gives VSIUnavailable whatever
            // the microphone state.
            VSIStatusType vsiStatus = VSIStatusType.VSIUnavailable;
            if (isVSIAvailable.HasValue && isVSIAvailable.Value)
            {
                if (isMicrophoneOn)
                {
                    vsiStatus = VSIStatusType.VSIAvailable;
                }
                else
                {
                    vsiStatus = VSIStatusType.VSIAvailableMicrophoneMute;
                }
            }
            else
            {
                vsiStatus = VSIStatusType.VSIUnavailable;
            }
            ChangeNotifyIcon(vsiStatus);
        }
        #endregion

        /// <summary>
        /// Should call after Addin installed, updated or Register again
        /// </summary>
        public void OnAddinInitialed(bool isInitialed)
        {
            // A false result leaves the context menu as it was.
            if (isInitialed)
            {
                ChangeNotifyIconContextMenu();
            }
        }

    }
}
