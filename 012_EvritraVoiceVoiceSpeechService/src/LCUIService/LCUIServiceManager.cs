/*
 * Runs four speech features (translation, subtitle, voice input and easy translation) from the
 * client side. It turns start and stop requests into command messages sent through
 * SpeechServiceManager, and turns the service's status reports back into status changes and
 * events. Each start method checks its feature's status for a duplicate request, moves it to
 * IsStarting, checks the audio mode and both languages against that feature's config lists, and
 * then a private helper packs a ClientMessage and sends it on a thread-pool task. A status reaches
 * Initialized or Stopped only when the matching Process...Message handler gets a Start, Stop or
 * Error report, when a start fails locally, or when a TryToStop...WhenDisconnect method forces it.
 * One instance is shared through the lazily created Instance property, and every start method
 * writes the same audio input mode field.
 */
using Evritra.Voice.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evritra.Voice.VoiceSpeechService.LCUIService
{
    /// <summary>
    /// Singleton that supplies the feature-specific start, stop and message handling on top of
    /// SpeechService; the status, config, language and event members it uses are not declared in
    /// this class.
    /// </summary>
    internal class LCUIServiceManager : SpeechService, ILCUIService
    {
        /// <summary>
        /// Tag passed as the first argument of every Logger call so log lines name this class.
        /// </summary>
        private static string ClassName = typeof(LCUIServiceManager).Name;

        /// <summary>
        /// Lock object that guards only the first creation of the singleton in Instance.
        /// </summary>
        private static object _sLock = new object();
        /// <summary>
        /// Holds the single instance; it stays null until Instance is first read.
        /// </summary>
        private static LCUIServiceManager _sInstance = null;
        /// <summary>
        /// Private so that Instance is the only way to get an object of this class.
        /// </summary>
        private LCUIServiceManager()
        {

        }
        /// <summary>
        /// Creates the shared instance lazily with double-checked locking: once the instance
        /// exists, the outer null test skips the lock on every later read.
        /// </summary>
        public static LCUIServiceManager Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        // Checked again under the lock because another thread may have created the
                        // instance while this one waited, and creating a second one would split
                        // the status fields between two objects.
                        if (_sInstance == null)
                        {
                            _sInstance = new LCUIServiceManager();
                        }
                    }
                }

                return _sInstance;
            }
        }

        /// <summary>
        /// Fills AudioInputSources with the microphone and speaker types and reports success. It
        /// sends nothing to the speech service, and returns false only if building the list throws.
        /// </summary>
        public override bool Initial()
        {
            Logger.Instance.Info(ClassName, "Initial", "Start");
            bool initialResult = false;
            try
            {
                //supported audio input device type on the tencet service
                AudioInputSources = new List<VoiceSourceType>()
                {
                    VoiceSourceType.Microphone,VoiceSourceType.Speaker
                };
                initialResult = true;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and initialResult keeps its false value so
                // the caller sees the failure.
                Logger.Instance.Error(ClassName, "Initial", "Failed, exception={0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "Initial", "End");
            return (initialResult);
        }
        /// <summary>
        /// Stops features that are still active before teardown, through the base-class
        /// StopTranslation and StopVoiceinput. Only translation and voice input are checked here,
        /// and any exception is logged and swallowed so teardown goes on.
        /// </summary>
        public override async Task UnInitial()
        {
            Logger.Instance.Info(ClassName, "UnInitial", "Start");
            //stop service when unini, for case if the service exited unnormally
            try
            {
                // Any status other than Stopped, including IsStarting and IsStopping, leads to a
                // stop request.
                if(TranslationStatus != SpeechServiceStatus.Stopped)
                {
                    await StopTranslation();
                }
                // The two stops run one after the other inside a single try, so an exception from
                // the translation stop skips the voice input stop.
                if(VoiceinputStatus != SpeechServiceStatus.Stopped)
                {
                    await StopVoiceinput();
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "UnInitial", "Failed, exception={0}", ex.Message);
            }

            Logger.Instance.Info(ClassName, "UnInitial", "End");
        }

        /// <summary>
        /// Starts speech translation. True means the request passed validation and the start
        /// command was sent, not that the engine is running. The engine's answer arrives later in
        /// ProcessTranslationMessage, which moves the status from IsStarting to Initialized or
        /// Stopped. Any failure before or during the send sets the status to Stopped and raises
        /// StartFailed.
        /// </summary>
        protected override async Task<bool> StartTranslationExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig,string savingPathName,string captureDeviceName,string renderDeviceName)
        {

            bool isStarted = false;
            // Stays empty unless a step below records a reason; it becomes ErrorMsg in the
            // StartFailed event.
            string errorMsg = "";
            try
            {
                // Null-conditional access keeps this log call from throwing when languageConfig or
                // either language is null.
                Logger.Instance.Info(ClassName, "StartTranslationExecute", "Start, Audio={0}, From={1}, To={2}", audioInputMode.ToString(),languageConfig?.FromLanguage?.ToString(), languageConfig?.ToLanguage?.ToString());
                // Duplicate start guard: a request made while Initialized or IsStarting returns
                // true and sends no second start command.
                if(TranslationStatus == SpeechServiceStatus.Initialized || TranslationStatus == SpeechServiceStatus.IsStarting)
                {
                    Logger.Instance.Info(ClassName, "StartTranslationExecute", "Already {0}, duplicate operation", TranslationStatus.ToString());
                    //means that already started the Translation, may return the result directly
                    if (TranslationStatus == SpeechServiceStatus.Initialized)
                    {
                        // Started is raised again so a second caller still gets a confirmation; in
                        // the IsStarting case Started is left to ProcessTranslationMessage when
                        // the engine's Start report arrives.
                        InvokeTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.Started, Status = TranslationStatus });
                    }
                    return true;
                }
                    
                // The status moves to IsStarting before validation, so a rejected request produces
                // StatusChanged and then StartFailed. For example, mode AUDIO_INPUT_NONE raises
                // StatusChanged with IsStarting, then StartFailed with Stopped.
                TranslationStatus = SpeechServiceStatus.IsStarting;
                InvokeTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StatusChanged, Status = TranslationStatus, ErrorMsg = errorMsg });

                // AudioInputModeConfig is written by every feature's start method, so this
                // replaces any mode another feature stored; StartTranslationPrivate reads it
                // further down.
                AudioInputModeConfig = audioInputMode;
                TranslationLanguageConfig = languageConfig;
                // AUDIO_INPUT_NONE is rejected before any language check.
                if (audioInputMode == AudioInputMode.AUDIO_INPUT_NONE)
                {
                    errorMsg = "Audio input mode is available.";
                    isStarted = false;
                }
                else
                {
                    isStarted = true;
                }

                // Each later check runs only while isStarted is still true, so the first check
                // that fails decides errorMsg.
                if (isStarted)
                {
                    // A null source language is recorded only in the log; errorMsg stays empty in
                    // the StartFailed event.
                    if (TranslationLanguageConfig.FromLanguage == null)
                    {
                        Logger.Instance.Error(ClassName, "StartTranslationExecute", "TranslationLanguageConfig.FromLanguage is null");
                        isStarted = false;
                    }
                    else if (TranslationConfigInfo.FromLanguages.FirstOrDefault(item => item.ID == TranslationLanguageConfig.FromLanguage) is null)
                    {
                        // The source language must equal the ID of an entry in
                        // TranslationConfigInfo.FromLanguages; when FirstOrDefault finds no match
                        // it returns null and this message is used.
                        errorMsg = "Source language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }
                if (isStarted)
                {
                    // As with the source language, a null target is logged only and leaves
                    // errorMsg empty.
                    if (TranslationLanguageConfig.ToLanguage == null)
                    {
                        Logger.Instance.Error(ClassName, "StartTranslationExecute", "TranslationLanguageConfig.ToLanguage is null");
                        isStarted = false;
                    }
                    else if (TranslationConfigInfo.ToLanguages.FirstOrDefault(item => item.ID == TranslationLanguageConfig.ToLanguage) is null)
                    {
                        // The target is checked against TranslationConfigInfo.ToLanguages, a
                        // separate list from the source languages.
                        errorMsg = "Target language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }
                if (isStarted)
                {
                    // StartTranslationPrivate has no catch of its own, so a send that throws comes
                    // back through this await into the catch below, with its message as errorMsg.
                    bool startResult = await StartTranslationPrivate(savingPathName, captureDeviceName, renderDeviceName);
                    if (startResult)
                    {
                        isStarted = true;
                        
                    }
                    else
                    {
                        errorMsg = "CUI(Tencent) speech translation failed to start";
                        isStarted = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above counts as a failed start, and its message
                // becomes the event's ErrorMsg.
                Logger.Instance.Info(ClassName, "StartTranslationExecute", "End, Status={0}, exception={1}", TranslationStatus, ex.Message);
                errorMsg = ex.Message;
                isStarted = false;
            }
            // Shared failure exit for validation and exceptions. The status goes back to Stopped
            // so the duplicate guard does not block a retry, and StartFailed carries a fixed error
            // code plus the recorded reason.
            if (!isStarted)
            {
                string errorCode = "Start translate failed";

                TranslationStatus = SpeechServiceStatus.Stopped;
                InvokeTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StartFailed, Status = TranslationStatus, ErrorCode = errorCode, ErrorMsg = errorMsg });
            }

            Logger.Instance.Info(ClassName, "StartTranslationExecute", "End, IsStarted={0}", isStarted.ToString());

            return isStarted;
        }

        /// <summary>
        /// Requests a translation stop. It only moves the status to IsStopping and sends the stop
        /// command; Stopped is set later by ProcessTranslationMessage on the engine's Stop or Error
        /// report, or by TryToStopTranslationWhenDisconnect.
        /// </summary>
        protected override async Task StopTranslationExecute()
        {
            try
            {
                Logger.Instance.Info(ClassName, "StopTranslationExecute", "Start");
                // Duplicate stop guard: nothing is sent when the status is already Stopped or
                // IsStopping. A status of IsStarting passes this guard, so a stop can be sent
                // while a start is still pending.
                if (TranslationStatus == SpeechServiceStatus.Stopped || TranslationStatus == SpeechServiceStatus.IsStopping)
                {
                    Logger.Instance.Info(ClassName, "StopTranslationExecute", "Already {0}, duplicate operation", TranslationStatus.ToString());
                    //means that already stopped the Translation, may return the result directly
                    if (TranslationStatus == SpeechServiceStatus.Stopped)
                    {
                        // Stopped is raised again so the caller still gets a confirmation.
                        InvokeTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.Stopped, Status = TranslationStatus });
                    }
                    return;
                }
                // Set before the send so a second stop request arriving meanwhile is caught by the
                // guard above.
                TranslationStatus = SpeechServiceStatus.IsStopping;
                InvokeTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StopStarted, Status = TranslationStatus });

                await StopTranslationPrivate();
                Logger.Instance.Info(ClassName, "StopTranslationExecute", "End");
            }

            catch (Exception ex)
            {
                // StopTranslationPrivate catches its own send errors, so this catch handles
                // exceptions from logging or the event raise above, and the stop command is still
                // sent from here.
                await StopTranslationPrivate();
                Logger.Instance.Info(ClassName, "StopTranslationExecute", "End, exception={0}", ex.Message);
            }
            
        }
        /// <summary>
        /// Packs the stored mode, the languages and the device and path names into a
        /// Translation_Start command, then hands it to SpeechServiceManager on a thread-pool task.
        /// It returns true whenever the send completes, and a throwing send propagates to
        /// StartTranslationExecute.
        /// </summary>
        private async Task<bool> StartTranslationPrivate(string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            // Maps the stored audio mode to the engine's input source: WAVEIN gives Record,
            // SPEECHMODE gives Speech, BOTH gives RecordSpeech, and any other value leaves
            // Invalid. AUDIO_INPUT_NONE is rejected by the caller before this point.
            InputSourceType source = InputSourceType.Invalid;
            if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_WAVEIN)
            {
                source = InputSourceType.Record;
            }
            else if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_SPEECHMODE)
            {
                source = InputSourceType.Speech;
            }
            else if(AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_BOTH)
            {
                source = InputSourceType.RecordSpeech;
            }
            // The languages come from TranslationLanguageConfig, which the caller has already
            // checked against the supported lists.
            string fromLanguage = TranslationLanguageConfig.FromLanguage;
            string toLanguage = TranslationLanguageConfig.ToLanguage;
            TranslationRequestData requestData = new TranslationRequestData()
            {
                Source = source,
                FromLanguage = fromLanguage,
                ToLanguage= toLanguage,
                SaveingPathName = savingPathName,
                CaptureDeviceName = captureDeviceName,
                RenderDeviceName =renderDeviceName,
            }; 

            // ContentType records the payload's runtime type next to the object itself; Name and
            // the message's Msg both tag it as Translation.
            ContentData contentData = new ContentData()
            {
                Name = "Translation",
                Content = requestData,
                ContentType = typeof(TranslationRequestData)
            };
            ClientMessage cMessage = new ClientMessage()
            {
                Msg = "Translation",
                Command = "Translation_Start",
            };
            cMessage.Content = contentData;
            // Task.Run moves the synchronous send off the caller's thread, and awaiting it brings
            // any send exception back to this method.
            await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });
            return true;
        }
        /// <summary>
        /// Sends Translation_Stop with no payload. Send errors are logged and swallowed, so it
        /// returns true in every case.
        /// </summary>
        private async Task<bool> StopTranslationPrivate()
        {
            try
            {
                ClientMessage cMessage = new ClientMessage()
                {
                    Msg = "Translation",
                    Command = "Translation_Stop",
                };
                await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });

            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "StopTranslationPrivate", "Exception={0}", ex.Message);
            }
            return true;
        }


        /// <summary>
        /// Handles a translation status report from the speech service and maps it to
        /// TranslationStatus and a translation event. Null messages and payloads that are not
        /// TranslationStatusContent are ignored, and exceptions are logged, not rethrown.
        /// </summary>
        public void ProcessTranslationMessage(ServiceMessage message)
        {
            try
            {
                // The pattern match both rejects other payload types and binds statusContent for
                // the switch below.
                if(message is null || !(message?.Content?.Content is TranslationStatusContent statusContent))
                {
                    return;
                }
                // Only the Start, Stop and Error reports change TranslationStatus; Data,
                // VolumeLevel and Warning raise events carrying the current status.
                switch (statusContent.Status)
                {
                    case EngineTranslationStatus.Start:
                        // An empty or null error code means the engine started, so the status
                        // becomes Initialized; any error code sets Stopped. Both outcomes raise a
                        // Started event, so subscribers tell them apart by Status or ErrorCode.
                        if (string.IsNullOrEmpty(statusContent.ErrorCode))
                        {
                            TranslationStatus = SpeechServiceStatus.Initialized;
                        }
                        else
                        {
                            TranslationStatus = SpeechServiceStatus.Stopped;
                        }

                        InvokeTranslationEvent(this, new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.Started,
                            Status = TranslationStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode,
                        });
                     
                        break;
                    // Copies one recognition result into event args. Every Data field is read with
                    // ?., so a report without Data still raises an event, with null texts and both
                    // flags false.
                    case EngineTranslationStatus.Data:
                        {
                            // BalValue keeps a non-negative intensity and turns any negative one
                            // into -1: Intensity 42 gives 42, Intensity -7 gives -1. The whole
                            // incoming message is attached as Data so handlers can reach fields
                            // not copied here.
                            ServiceTranslationEventArgs args = new ServiceTranslationEventArgs
                            {
                                BalValue = statusContent.Intensity >= 0 ? statusContent.Intensity : -1,
                                SentenceId = statusContent.Data?.SentenceId,
                                SequenceID = statusContent.Data?.SequenceID,
                                IsNewSentence = statusContent.Data?.IsNew ?? false,
                                IsEnd = statusContent.Data?.IsEnd ?? false,
                                Type = SpeechServiceEventType.ResultReceived,
                                Status = TranslationStatus,
                                SourceText = statusContent.Data?.SourceText,
                                TargetText = statusContent.Data?.TargetText,
                                CurrentTime = statusContent.Data?.CurrentTime,
                                CurrentOffset = statusContent.Data?.CurrentOffset,
                                SourceLang = statusContent.Data?.SourceLang,
                                TargetLang = statusContent.Data?.Targetlang,
                                SpeakerId = statusContent.Data?.SpeakerId,
                                DislodId = statusContent.Data?.DislodId,
                                Data = message

                            };

                            InvokeTranslationEvent(this, args);
                        }
                        break;
                    // Stop and Error share one branch: both end the session and raise StartFailed
                    // with the engine's message and code, so a normal stop uses the same event
                    // type as an error.
                    case EngineTranslationStatus.Stop:
                    case EngineTranslationStatus.Error:
                        TranslationStatus = SpeechServiceStatus.Stopped;
                        InvokeTranslationEvent(this, new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.StartFailed,
                            Status = TranslationStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode
                        });
                        break;

                    // Volume reports pass the raw intensity through unchanged, negative values
                    // included, unlike BalValue in the Data branch.
                    case EngineTranslationStatus.VolumeLevel:
                        ServiceTranslationEventArgs eventArgsSoundIntensity = new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.SoundIntensity,
                            Status = TranslationStatus,
                            SoundIntensity = statusContent.Intensity,
                        };
                        InvokeTranslationEvent(this, eventArgsSoundIntensity);
                        break;
                    // Warnings leave the status as it is and forward the engine's message and
                    // code.
                    case EngineTranslationStatus.Warning:
                        InvokeTranslationEvent(this, new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.Warning,
                            Status = TranslationStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode,
                        });
                        break;
                    // Status values not listed above are ignored.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ProcessTranslationMessage", "Exception={0}", ex.Message);
            }
        }

        /// <summary>
        /// Declared async void, so the caller cannot await it; a send that throws is logged here.
        /// </summary>
        internal async void SetAudioDeviceInUse(VoiceSourceType inputType, string audioDeviceName)
        {
            // Builds an Others/SetAudioDeviceInUse command naming the device to use for the given
            // input type. Unlike the feature commands, it changes no status field and raises no
            // event.
            SetAudioDeviceInUseRequestData requestData = new SetAudioDeviceInUseRequestData
            {
                InputType = inputType,
                AudioDeviceName = audioDeviceName,
            };
            // The payload is wrapped the same way as the feature requests, with its runtime type
            // recorded in ContentType.
            ContentData contentData = new ContentData()
            {
                Name = "Others",
                Content = requestData,
                ContentType = typeof(SetAudioDeviceInUseRequestData)
            };
            ClientMessage cMessage = new ClientMessage()
            {
                Msg = "Others",
                Command = "SetAudioDeviceInUse",
            };
            cMessage.Content = contentData;
            try
            {
                // Because the method is async void, this catch is the only place where a send
                // failure is seen.
                await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SetAudioDeviceInUse", "Exception={0}", ex.Message);
            }
        }

        /// <summary>
        /// Called when the service connection is lost. No stop command is sent; the status is
        /// forced to Stopped locally and a StartFailed event tells listeners the session ended. It
        /// does nothing when already Stopped, so repeated calls raise one event until the status
        /// changes again.
        /// </summary>
        public void TryToStopTranslationWhenDisconnect()
        {
            if(TranslationStatus != SpeechServiceStatus.Stopped)
            {

                TranslationStatus = SpeechServiceStatus.Stopped;
                InvokeTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StartFailed, Status = TranslationStatus});
            }
        }

        #region subtitle

        /// <summary>
        /// Subtitle version of StartTranslationExecute, with the same steps and outcomes, using
        /// SubtitleStatus, SubtitleLanguageConfig, SubtitleConfigInfo and the Subtitle event types.
        /// True means Subtitle_Start was sent; ProcessSubtitleMessage settles the status later.
        /// </summary>
        protected override async Task<bool> StartSubtitleExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {

            bool isStarted = false;
            string errorMsg = "";
            try
            {
                Logger.Instance.Info(ClassName, "StartSubtitleExecute", "Start, Audio={0}, From={1}, To={2}", audioInputMode.ToString(), languageConfig?.FromLanguage?.ToString(), languageConfig?.ToLanguage?.ToString());
                // Duplicate start guard: Initialized raises SubtitleStarted again, and IsStarting
                // returns quietly; both return true without a second command.
                if (SubtitleStatus == SpeechServiceStatus.Initialized || SubtitleStatus == SpeechServiceStatus.IsStarting)
                {
                    Logger.Instance.Info(ClassName, "StartSubtitleExecute", "Already {0}, duplicate operation", SubtitleStatus.ToString());
                    //means that already started the Subtitle, may return the result directly
                    if (SubtitleStatus == SpeechServiceStatus.Initialized)
                    {
                        InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs() { Type = SpeechServiceEventType.SubtitleStarted, Status = SubtitleStatus });
                    }
                    return true;
                }

                // The status changes before validation, so a rejected request emits
                // SubtitleStatusChanged and then SubtitleStartFailed.
                SubtitleStatus = SpeechServiceStatus.IsStarting;
                InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs() { Type = SpeechServiceEventType.SubtitleStatusChanged, Status = SubtitleStatus, ErrorMsg = errorMsg });

                // Overwrites the mode field shared with the other features; StartSubtitlePrivate
                // reads it.
                AudioInputModeConfig = audioInputMode;
                SubtitleLanguageConfig = languageConfig;
                if (audioInputMode == AudioInputMode.AUDIO_INPUT_NONE)
                {
                    errorMsg = "Audio input mode is available.";
                    isStarted = false;
                }
                else
                {
                    isStarted = true;
                }

                if (isStarted)
                {
                    // A null source language is logged only, so the failure event's ErrorMsg stays
                    // empty.
                    if (SubtitleLanguageConfig.FromLanguage == null)
                    {
                        Logger.Instance.Error(ClassName, "StartSubtitleExecute", "SubtitleLanguageConfig.FromLanguage is null");
                        isStarted = false;
                    }
                    else if (SubtitleConfigInfo.FromLanguages.FirstOrDefault(item => item.ID == SubtitleLanguageConfig.FromLanguage) is null)
                    {
                        // The source language must match an ID in
                        // SubtitleConfigInfo.FromLanguages.
                        errorMsg = "Source language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }
                if (isStarted)
                {
                    if (SubtitleLanguageConfig.ToLanguage == null)
                    {
                        Logger.Instance.Error(ClassName, "StartSubtitleExecute", "SubtitleLanguageConfig.ToLanguage is null");
                        isStarted = false;
                    }
                    else if (SubtitleConfigInfo.ToLanguages.FirstOrDefault(item => item.ID == SubtitleLanguageConfig.ToLanguage) is null)
                    {
                        // The target is checked against SubtitleConfigInfo.ToLanguages, a separate
                        // list from the source languages.
                        errorMsg = "Target language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }
                if (isStarted)
                {
                    // Send exceptions from StartSubtitlePrivate come back through this await into
                    // the catch below.
                    bool startResult = await StartSubtitlePrivate(savingPathName, captureDeviceName, renderDeviceName);
                    if (startResult)
                    {
                        isStarted = true;

                    }
                    else
                    {
                        errorMsg = "CUI(Tencent) speech translation failed to start";
                        isStarted = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(ClassName, "StartSubtitleExecute", "End, Status={0}, exception={1}", SubtitleStatus, ex.Message);
                errorMsg = ex.Message;
                isStarted = false;
            }
            // Every failure path, from validation or an exception, ends here with SubtitleStatus
            // reset to Stopped so the duplicate guard does not block a retry.
            if (!isStarted)
            {
                // This fixed code marks a subtitle start failure; the specific reason travels in
                // ErrorMsg.
                string errorCode = "Start subtitle failed";

                SubtitleStatus = SpeechServiceStatus.Stopped;
                InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs() { Type = SpeechServiceEventType.SubtitleStartFailed, Status = SubtitleStatus, ErrorCode = errorCode, ErrorMsg = errorMsg });
            }

            Logger.Instance.Info(ClassName, "StartSubtitleExecute", "End, IsStarted={0}", isStarted.ToString());

            return isStarted;
        }

        /// <summary>
        /// Moves SubtitleStatus to IsStopping and sends Subtitle_Stop; Stopped is set later by
        /// ProcessSubtitleMessage or TryToStopSubtitleWhenDisconnect.
        /// </summary>
        protected override async Task StopSubtitleExecute()
        {
            try
            {
                Logger.Instance.Info(ClassName, "StopSubtitleExecute", "Start");
                // When already Stopped, SubtitleStopped is raised again; IsStopping returns
                // without sending again.
                if (SubtitleStatus == SpeechServiceStatus.Stopped || SubtitleStatus == SpeechServiceStatus.IsStopping)
                {
                    Logger.Instance.Info(ClassName, "StopSubtitleExecute", "Already {0}, duplicate operation", SubtitleStatus.ToString());
                    //means that already stopped the Subtitle, may return the result directly
                    if (SubtitleStatus == SpeechServiceStatus.Stopped)
                    {
                        InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs() { Type = SpeechServiceEventType.SubtitleStopped, Status = SubtitleStatus });
                    }
                    return;
                }
                // Set before the send so overlapping stop requests are caught by the guard.
                SubtitleStatus = SpeechServiceStatus.IsStopping;
                InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs() { Type = SpeechServiceEventType.SubtitleStopStarted, Status = SubtitleStatus });

                await StopSubtitlePrivate();
                Logger.Instance.Info(ClassName, "StopSubtitleExecute", "End");
            }

            catch (Exception ex)
            {
                // StopSubtitlePrivate logs its own send errors, so this path is reached by
                // exceptions from logging or the event raise, and it sends the stop command again.
                await StopSubtitlePrivate();
                Logger.Instance.Info(ClassName, "StopSubtitleExecute", "End, exception={0}", ex.Message);
            }

        }
        /// <summary>
        /// start subtitle
        /// </summary>
        private async Task<bool> StartSubtitlePrivate(string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            // Same mode-to-source mapping as the translation path: WAVEIN gives Record, SPEECHMODE
            // gives Speech, BOTH gives RecordSpeech, and anything else stays Invalid.
            InputSourceType source = InputSourceType.Invalid;
            if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_WAVEIN)
            {
                source = InputSourceType.Record;
            }
            else if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_SPEECHMODE)
            {
                source = InputSourceType.Speech;
            }
            else if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_BOTH)
            {
                source = InputSourceType.RecordSpeech;
            }
            // The languages come from SubtitleLanguageConfig, already checked by
            // StartSubtitleExecute.
            string fromLanguage = SubtitleLanguageConfig.FromLanguage;
            string toLanguage = SubtitleLanguageConfig.ToLanguage;
            SubtitleRequestData requestData = new SubtitleRequestData()
            {
                Source = source,
                FromLanguage = fromLanguage,
                ToLanguage = toLanguage,
                SaveingPathName = savingPathName,
                CaptureDeviceName = captureDeviceName,
                RenderDeviceName = renderDeviceName,
            };

            // Name, Msg and Command all name Subtitle, while the payload has the same fields as a
            // translation request.
            ContentData contentData = new ContentData()
            {
                Name = "Subtitle",
                Content = requestData,
                ContentType = typeof(SubtitleRequestData)
            };
            ClientMessage cMessage = new ClientMessage()
            {
                Msg = "Subtitle",
                Command = "Subtitle_Start",
            };
            cMessage.Content = contentData;
            // Awaited so exceptions from the send reach StartSubtitleExecute; the method returns
            // true whenever the send completes.
            await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });
            return true;
        }
        /// <summary>
        /// stop subtitle private
        /// </summary>
        private async Task<bool> StopSubtitlePrivate()
        {
            // Sends Subtitle_Stop without a payload. Send failures are logged, and the method
            // still returns true.
            try
            {
                ClientMessage cMessage = new ClientMessage()
                {
                    Msg = "Subtitle",
                    Command = "Subtitle_Stop",
                };
                await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });

            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StopSubtitlePrivate", "Exception={0}", ex.Message);
            }
            return true;
        }

        /// <summary>
        /// process subtitle message
        /// </summary>
        public void ProcessSubtitleMessage(ServiceMessage message)
        {
            // Maps subtitle status reports to SubtitleStatus and subtitle events, in the same way
            // as the translation handler; exceptions are logged, not rethrown.
            try
            {
                // Ignores null messages and payloads that are not SubtitleStatusContent.
                if (message is null || !(message?.Content?.Content is SubtitleStatusContent statusContent))
                {
                    return;
                }
                switch (statusContent.Status)
                {
                    // An empty error code means started, giving Initialized; any code gives
                    // Stopped. SubtitleStarted is raised either way with the engine's error
                    // fields.
                    case EngineSubtitleStatus.Start:
                        if (string.IsNullOrEmpty(statusContent.ErrorCode))
                        {
                            SubtitleStatus = SpeechServiceStatus.Initialized;
                        }
                        else
                        {
                            SubtitleStatus = SpeechServiceStatus.Stopped;
                        }

                        InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs()
                        {
                            Type = SpeechServiceEventType.SubtitleStarted,
                            Status = SubtitleStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode,
                        });

                        break;
                    // Same result mapping as translation but without SpeakerId or DislodId. A
                    // negative intensity becomes -1 in BalValue, and missing Data gives null texts
                    // and false flags.
                    case EngineSubtitleStatus.Data:
                        {
                            ServiceSubtitleEventArgs args = new ServiceSubtitleEventArgs
                            {
                                BalValue = statusContent.Intensity >= 0 ? statusContent.Intensity : -1,
                                SentenceId = statusContent.Data?.SentenceId,
                                SequenceID = statusContent.Data?.SequenceID,
                                IsNewSentence = statusContent.Data?.IsNew ?? false,
                                IsEnd = statusContent.Data?.IsEnd ?? false,
                                Type = SpeechServiceEventType.SubtitleResultReceived,
                                Status = SubtitleStatus,
                                SourceText = statusContent.Data?.SourceText,
                                TargetText = statusContent.Data?.TargetText,
                                CurrentTime = statusContent.Data?.CurrentTime,
                                CurrentOffset = statusContent.Data?.CurrentOffset,
                                SourceLang = statusContent.Data?.SourceLang,
                                TargetLang = statusContent.Data?.Targetlang,
                                Data = message
                            };

                            InvokeSubtitleEvent(this, args);
                        }
                        break;
                    // Stop and Error are logged with the engine status, then set SubtitleStatus to
                    // Stopped and raise SubtitleStartFailed.
                    case EngineSubtitleStatus.Stop:
                    case EngineSubtitleStatus.Error:
                        {
                            Logger.Instance.Info(ClassName, "ProcessSubtitleMessage", $"Subtitle Status is {statusContent.Status}");
                            SubtitleStatus = SpeechServiceStatus.Stopped;
                            InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs()
                            {
                                Type = SpeechServiceEventType.SubtitleStartFailed,
                                Status = SubtitleStatus,
                                ErrorMsg = statusContent.ErrorMsg,
                                ErrorCode = statusContent.ErrorCode
                            });
                        }
                        break;

                    // The raw intensity is forwarded without the -1 clamp used for BalValue.
                    case EngineSubtitleStatus.VolumeLevel:
                        {
                            ServiceSubtitleEventArgs eventArgsSoundIntensity = new ServiceSubtitleEventArgs()
                            {
                                Type = SpeechServiceEventType.SubtitleSoundIntensity,
                                Status = SubtitleStatus,
                                SoundIntensity = statusContent.Intensity,
                            };
                            InvokeSubtitleEvent(this, eventArgsSoundIntensity);
                        }
                        break;
                    // Subtitle warnings forward only ErrorMsg; the engine's ErrorCode is not
                    // copied.
                    case EngineSubtitleStatus.Warning:
                        InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs()
                        {
                            Type = SpeechServiceEventType.SubtitleWarning,
                            Status = SubtitleStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                        });
                        break;
                    default:
                        break;
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Error(ClassName, "ProcessSubtitleMessage", "Exception={0}", ex.Message);
            }
        }
        /// <summary>
        /// TryToStopSubtitleWhenDisconnect
        /// </summary>
        public void TryToStopSubtitleWhenDisconnect()
        {
            // After a lost connection, SubtitleStatus is forced to Stopped without sending
            // anything. This version raises SubtitleStopped rather than a start-failure event.
            if (SubtitleStatus != SpeechServiceStatus.Stopped)
            {

                SubtitleStatus = SpeechServiceStatus.Stopped;
                InvokeSubtitleEvent(this, new ServiceSubtitleEventArgs() { Type = SpeechServiceEventType.SubtitleStopped, Status = SubtitleStatus });
            }
        }
        #endregion subtitle


        #region Voiceinput


        /// <summary>
        /// voiceinput start function
        /// </summary>
        protected override async Task<bool> StartVoiceinputExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig)
        {

            // Voice input start follows the same guard, IsStarting step, mode and language checks
            // and send as the other features, but takes no device or path arguments. True means
            // VoiceInput_Start was sent; ProcessVoiceinputMessage settles VoiceinputStatus later.
            bool isStarted = false;
            string errorMsg = "";
            try
            {
                // This log call reads languageConfig and both languages without null-conditionals,
                // so a null there throws into the catch below and ends as VoiceinputStartFailed.
                Logger.Instance.Info(ClassName, "StartVoiceinputExecute", "Start, Audio={0}, From={1}, To={2}", audioInputMode.ToString(), languageConfig.FromLanguage.ToString(), languageConfig.ToLanguage.ToString());
                // Duplicate start guard: Initialized raises VoiceinputStarted again, and
                // IsStarting returns quietly; both return true.
                if (VoiceinputStatus == SpeechServiceStatus.Initialized || VoiceinputStatus == SpeechServiceStatus.IsStarting)
                {
                    Logger.Instance.Info(ClassName, "StartVoiceinputExecute", "Already {0}, duplicate operation", VoiceinputStatus.ToString());
                    //means that already started the Voiceinput, may return the result directly
                    if (VoiceinputStatus == SpeechServiceStatus.Initialized)
                    {
                        InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs() { Type = SpeechServiceEventType.VoiceinputStarted, Status = VoiceinputStatus });
                    }
                    return true;
                }

                // The status goes to IsStarting before validation, so a rejected request emits
                // VoiceinputStatusChanged and then VoiceinputStartFailed.
                VoiceinputStatus = SpeechServiceStatus.IsStarting;
                InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs() { Type = SpeechServiceEventType.VoiceinputStatusChanged, Status = VoiceinputStatus, ErrorMsg = errorMsg });

                // Overwrites the mode field shared with the other features, though
                // StartVoiceinputPrivate does not send it.
                AudioInputModeConfig = audioInputMode;
                VoiceinputLanguageConfig = languageConfig;
                if (audioInputMode == AudioInputMode.AUDIO_INPUT_NONE)
                {
                    errorMsg = "Audio input mode is available.";
                    isStarted = false;
                }
                else
                {
                    isStarted = true;
                }

                if (isStarted)
                {
                    // The source language must match an ID in VoiceinputConfigInfo.FromLanguages.
                    if (VoiceinputConfigInfo.FromLanguages.FirstOrDefault(item => item.ID == VoiceinputLanguageConfig.FromLanguage) is null)
                    {
                        errorMsg = "Source language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }

                if (isStarted)
                {
                    // The target language must match an ID in VoiceinputConfigInfo.ToLanguages.
                    if (VoiceinputConfigInfo.ToLanguages.FirstOrDefault(item => item.ID == VoiceinputLanguageConfig.ToLanguage) is null)
                    {
                        errorMsg = "Target language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }

                if (isStarted)
                {
                    // Exceptions from the send propagate here from StartVoiceinputPrivate.
                    bool startResult = await StartVoiceinputPrivate();
                    if (startResult)
                    {
                        isStarted = true;
                    }
                    else
                    {
                        errorMsg = "Voiceinput failed to start";
                        isStarted = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // errorMsg is left as it was, so an exception's text reaches the log but not the
                // failure event; an exception before any check leaves the event's ErrorMsg empty.
                Logger.Instance.Info(ClassName, "StartVoiceinputExecute", "End, Status={0}, exception={1}", VoiceinputStatus, ex.Message);
                isStarted = false;
            }
            // Voice input failures carry only ErrorMsg; no ErrorCode is set, unlike the other
            // start methods.
            if (!isStarted)
            {
                VoiceinputStatus = SpeechServiceStatus.Stopped;
                InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs() { Type = SpeechServiceEventType.VoiceinputStartFailed, Status = VoiceinputStatus, ErrorMsg = errorMsg });
            }

            Logger.Instance.Info(ClassName, "StartVoiceinputExecute", "End, Ret={0}", isStarted.ToString());

            return isStarted;
        }

        /// <summary>
        /// voiceinput stop function
        /// </summary>
        protected override async Task StopVoiceinputExecute()
        {
            // Moves VoiceinputStatus to IsStopping and sends VoiceInput_Stop; Stopped is set later
            // by ProcessVoiceinputMessage or the disconnect handler. When already Stopped,
            // VoiceinputStopped is raised again; IsStopping returns without sending.
            try
            {
                Logger.Instance.Info(ClassName, "StopVoiceinputExecute", "Start");
                if (VoiceinputStatus == SpeechServiceStatus.Stopped || VoiceinputStatus == SpeechServiceStatus.IsStopping)
                {
                    Logger.Instance.Info(ClassName, "StopVoiceinputExecute", "Already {0}, duplicate operation", VoiceinputStatus.ToString());
                    //means that already stopped the Voiceinput, may return the result directly
                    if (VoiceinputStatus == SpeechServiceStatus.Stopped)
                    {
                        InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs() { Type = SpeechServiceEventType.VoiceinputStopped, Status = VoiceinputStatus});
                    }
                    return;
                }
                // Set before the send so a stop request arriving meanwhile sees IsStopping.
                VoiceinputStatus = SpeechServiceStatus.IsStopping;
                InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs() { Type = SpeechServiceEventType.VoiceinputStopStarted, Status = VoiceinputStatus });

                await StopVoiceinputPrivate();
                Logger.Instance.Info(ClassName, "StopVoiceinputExecute", "End");
            }
            catch (Exception ex)
            {
                // Reached by exceptions from logging or the event raise, since
                // StopVoiceinputPrivate logs its own send errors. The stop is sent again, and
                // VoiceinputStopStarted is raised with whatever status is current.
                await StopVoiceinputPrivate();
                InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs() { Type = SpeechServiceEventType.VoiceinputStopStarted, Status = VoiceinputStatus });
                Logger.Instance.Info(ClassName, "StopVoiceinputExecute", "End, exception={0}", ex.Message);
            }

        }

        /// <summary>
        /// voiceinput start, send message to engine
        /// </summary>
        private async Task<bool> StartVoiceinputPrivate()
        {
            // Builds a VoiceInput_Start command that carries only the two languages; the audio
            // mode stored by the caller is not part of it.
            string fromLanguage = VoiceinputLanguageConfig.FromLanguage;
            string toLanguage = VoiceinputLanguageConfig.ToLanguage;
            VoiceInputRequestData requestData = new VoiceInputRequestData()
            {
                FromLanguage = fromLanguage,
                ToLanguage = toLanguage,
            };

            ContentData contentData = new ContentData()
            {
                Name = "VoiceInput",
                Content = requestData,
                ContentType = typeof(VoiceInputRequestData)
            };
            ClientMessage cMessage = new ClientMessage()
            {
                Msg = "VoiceInput",
                Command = "VoiceInput_Start",
            };
            cMessage.Content = contentData;
            // Awaited so a throwing send reaches the catch in StartVoiceinputExecute; otherwise
            // true is returned.
            await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });
            return true;
        }

        /// <summary>
        /// voiceinput stop
        /// </summary>
        private async Task<bool> StopVoiceinputPrivate()
        {
            // Sends VoiceInput_Stop without a payload. Errors are logged, and true is returned
            // regardless.
            try
            {
                ClientMessage cMessage = new ClientMessage()
                {
                    Msg = "VoiceInput",
                    Command = "VoiceInput_Stop",
                };
                await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });

            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StopVoiceinputPrivate", "Exception={0}", ex.Message);
            }
            return true;
        }

        /// <summary>
        /// process voiceinput message
        /// </summary>
        public void ProcessVoiceinputMessage(ServiceMessage message)
        {
            // Maps voice input status reports to VoiceinputStatus and voice input events. Null
            // messages and payloads other than VoiceInputStatusContent are ignored, and exceptions
            // are logged.
            try
            {
                if (message is null || !(message?.Content?.Content is VoiceInputStatusContent statusContent))
                {
                    return;
                }
                switch (statusContent.Status)
                {
                    // An empty error code gives Initialized and any code gives Stopped;
                    // VoiceinputStarted is raised either way.
                    case EngineVoiceInputStatus.Start:
                        if (string.IsNullOrEmpty(statusContent.ErrorCode))
                        {
                            VoiceinputStatus = SpeechServiceStatus.Initialized;
                        }
                        else
                        {
                            VoiceinputStatus = SpeechServiceStatus.Stopped;
                        }

                        InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs()
                        {
                            Type = SpeechServiceEventType.VoiceinputStarted,
                            Status = VoiceinputStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode,
                        });

                        break;
                    // The result mapping carries texts and languages but no time, offset or
                    // speaker fields. A negative intensity becomes -1 in BalValue, and missing
                    // Data gives nulls and false flags.
                    case EngineVoiceInputStatus.Data:
                        {
                            ServiceVoiceinputEventArgs args = new ServiceVoiceinputEventArgs
                            {
                                BalValue = statusContent.Intensity >= 0 ? statusContent.Intensity : -1,
                                SentenceId = statusContent.Data?.SentenceId,
                                SequenceID = statusContent.Data?.SequenceID,
                                IsNewSentence = statusContent.Data?.IsNew ?? false,
                                IsEnd = statusContent.Data?.IsEnd ?? false,
                                Type = SpeechServiceEventType.VoiceinputResultReceived,
                                Status = VoiceinputStatus,
                                SourceText = statusContent.Data?.SourceText,
                                TargetText = statusContent.Data?.TargetText,
                                SourceLang = statusContent.Data?.SourceLang,
                                TargetLang = statusContent.Data?.Targetlang,
                                Data = message
                            };

                            InvokeVoiceinputEvent(this, args);
                        }
                        break;
                    // Stop and Error both end the session and raise VoiceinputStartFailed with the
                    // engine's message and code.
                    case EngineVoiceInputStatus.Stop:
                    case EngineVoiceInputStatus.Error:
                        VoiceinputStatus = SpeechServiceStatus.Stopped;
                        InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs()
                        {
                            Type = SpeechServiceEventType.VoiceinputStartFailed,
                            Status = VoiceinputStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode
                        });
                        break;

                    // The raw intensity passes through without clamping.
                    case EngineVoiceInputStatus.VolumeLevel:
                        ServiceVoiceinputEventArgs eventArgsSoundIntensity = new ServiceVoiceinputEventArgs()
                        {
                            Type = SpeechServiceEventType.VoiceinputSoundIntensity,
                            Status = VoiceinputStatus,
                            SoundIntensity = statusContent.Intensity,
                        };
                        InvokeVoiceinputEvent(this, eventArgsSoundIntensity);
                        break;
                    // Only ErrorMsg is forwarded for warnings.
                    case EngineVoiceInputStatus.Warning:
                        InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs()
                        {
                            Type = SpeechServiceEventType.VoiceinputWarning,
                            Status = VoiceinputStatus,
                            ErrorMsg = statusContent.ErrorMsg
                        });
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ProcessVoiceinputMessage", "Exception={0}", ex.Message);
            }
        }
        /// <summary>
        /// try to stop voiceinput when the connection is lost
        /// </summary>
        public void TryToStopVoiceinputWhenDisconnect()
        {
            // After a lost connection, the status is forced to Stopped locally and
            // VoiceinputStopped is raised, once for each session that was not already stopped.
            if (VoiceinputStatus != SpeechServiceStatus.Stopped)
            {
                VoiceinputStatus = SpeechServiceStatus.Stopped;
                InvokeVoiceinputEvent(this, new ServiceVoiceinputEventArgs() { Type = SpeechServiceEventType.VoiceinputStopped, Status = VoiceinputStatus });
            }
        }
        #endregion
        #region EasyTranslation
        /// <summary>
        /// Easy translation start follows the same steps as StartTranslationExecute, on
        /// EasyTranslationStatus, EasyTranslationLanguageConfig and EasyTranslationConfigInfo. Its
        /// events go through InvokeEasyTranslationEvent with the translation event types. True
        /// means the start command was sent; ProcessEasyTranslationMessage settles the status.
        /// </summary>
        protected override async Task<bool> StartEasyTranslationExecute(AudioInputMode audioInputMode, LanguageInfo languageConfig, string savingPathName, string captureDeviceName, string renderDeviceName)
        {

            bool isStarted = false;
            string errorMsg = "";
            try
            {
                Logger.Instance.Info(ClassName, "StartEasyTranslationExecute", "Start, Audio={0}, From={1}, To={2}", audioInputMode.ToString(), languageConfig?.FromLanguage?.ToString(), languageConfig?.ToLanguage?.ToString());
                // Duplicate start guard: Initialized raises Started again, and IsStarting returns
                // quietly; both return true.
                if (EasyTranslationStatus == SpeechServiceStatus.Initialized || EasyTranslationStatus == SpeechServiceStatus.IsStarting)
                {
                    Logger.Instance.Info(ClassName, "StartEasyTranslationExecute", "Already {0}, duplicate operation", EasyTranslationStatus.ToString());
                    //means that already started the EasyTranslation, may return the result directly
                    if (EasyTranslationStatus == SpeechServiceStatus.Initialized)
                    {
                        InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.Started, Status = EasyTranslationStatus });
                    }
                    return true;
                }

                // IsStarting is set before validation, so a rejection emits StatusChanged and then
                // StartFailed on the easy translation event.
                EasyTranslationStatus = SpeechServiceStatus.IsStarting;
                InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StatusChanged, Status = EasyTranslationStatus, ErrorMsg = errorMsg });

                // Replaces the shared mode field that StartEasyTranslationPrivate reads.
                AudioInputModeConfig = audioInputMode;
                EasyTranslationLanguageConfig = languageConfig;
                if (audioInputMode == AudioInputMode.AUDIO_INPUT_NONE)
                {
                    errorMsg = "Audio input mode is available.";
                    isStarted = false;
                }
                else
                {
                    isStarted = true;
                }

                if (isStarted)
                {
                    // A null language is logged only, leaving ErrorMsg empty in the failure event.
                    if (EasyTranslationLanguageConfig.FromLanguage == null)
                    {
                        Logger.Instance.Error(ClassName, "StartEasyTranslationExecute", "TranslationLanguageConfig.FromLanguage is null");
                        isStarted = false;
                    }
                    else if (EasyTranslationConfigInfo.FromLanguages.FirstOrDefault(item => item.ID == EasyTranslationLanguageConfig.FromLanguage) is null)
                    {
                        // Supported languages come from EasyTranslationConfigInfo, separate from
                        // the regular translation lists.
                        errorMsg = "Source language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }
                if (isStarted)
                {
                    if (EasyTranslationLanguageConfig.ToLanguage == null)
                    {
                        Logger.Instance.Error(ClassName, "StartEasyTranslationExecute", "TranslationLanguageConfig.ToLanguage is null");
                        isStarted = false;
                    }
                    else if (EasyTranslationConfigInfo.ToLanguages.FirstOrDefault(item => item.ID == EasyTranslationLanguageConfig.ToLanguage) is null)
                    {
                        // The target is checked against EasyTranslationConfigInfo.ToLanguages.
                        errorMsg = "Target language is not supported";
                        isStarted = false;
                    }
                    else
                    {
                        isStarted = true;
                    }
                }
                if (isStarted)
                {
                    // Send exceptions propagate from StartEasyTranslationPrivate into the catch
                    // below.
                    bool startResult = await StartEasyTranslationPrivate(savingPathName, captureDeviceName, renderDeviceName);
                    if (startResult)
                    {
                        isStarted = true;

                    }
                    else
                    {
                        errorMsg = "CUI(Tencent) speech translation failed to start";
                        isStarted = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(ClassName, "StartEasyTranslationExecute", "End, Status={0}, exception={1}", EasyTranslationStatus, ex.Message);
                errorMsg = ex.Message;
                isStarted = false;
            }
            // All failures reset EasyTranslationStatus to Stopped so a retry passes the duplicate
            // guard; the error code text is the same one the translation path uses.
            if (!isStarted)
            {
                string errorCode = "Start translate failed";

                EasyTranslationStatus = SpeechServiceStatus.Stopped;
                InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StartFailed, Status = EasyTranslationStatus, ErrorCode = errorCode, ErrorMsg = errorMsg });
            }

            Logger.Instance.Info(ClassName, "StartEasyTranslationExecute", "End, IsStarted={0}", isStarted.ToString());

            return isStarted;
        }

        /// <summary>
        /// Moves EasyTranslationStatus to IsStopping and sends the stop command; Stopped comes
        /// later from ProcessEasyTranslationMessage or TryToStopEasyTranslationWhenDisconnect. When
        /// already Stopped, Stopped is raised again; IsStopping returns quietly.
        /// </summary>
        protected override async Task StopEasyTranslationExecute()
        {
            try
            {
                Logger.Instance.Info(ClassName, "StopEasyTranslationExecute", "Start");
                if (EasyTranslationStatus == SpeechServiceStatus.Stopped || EasyTranslationStatus == SpeechServiceStatus.IsStopping)
                {
                    Logger.Instance.Info(ClassName, "StopEasyTranslationExecute", "Already {0}, duplicate operation", EasyTranslationStatus.ToString());
                    //means that already stopped the EasyTranslation, may return the result directly
                    if (EasyTranslationStatus == SpeechServiceStatus.Stopped)
                    {
                        InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.Stopped, Status = EasyTranslationStatus });
                    }
                    return;
                }
                // Set before the send so an overlapping stop request hits the guard above.
                EasyTranslationStatus = SpeechServiceStatus.IsStopping;
                InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StopStarted, Status = EasyTranslationStatus });

                await StopEasyTranslationPrivate();
                Logger.Instance.Info(ClassName, "StopEasyTranslationExecute", "End");
            }
            catch (Exception ex)
            {
                // Reached by exceptions from logging or event handlers, since
                // StopEasyTranslationPrivate logs its own send errors; the stop command is sent
                // again.
                await StopEasyTranslationPrivate();
                Logger.Instance.Info(ClassName, "StopEasyTranslationExecute", "End, exception={0}", ex.Message);
            }
        }
        /// <summary>
        /// Uses the same mode mapping and payload type as StartTranslationPrivate. Only
        /// ContentData.Name and Msg say EasyTranslation; the Command is the same Translation_Start
        /// used by regular translation.
        /// </summary>
        private async Task<bool> StartEasyTranslationPrivate(string savingPathName, string captureDeviceName, string renderDeviceName)
        {
            InputSourceType source = InputSourceType.Invalid;
            if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_WAVEIN)
            {
                source = InputSourceType.Record;
            }
            else if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_SPEECHMODE)
            {
                source = InputSourceType.Speech;
            }
            else if (AudioInputModeConfig == AudioInputMode.AUDIO_INPUT_BOTH)
            {
                source = InputSourceType.RecordSpeech;
            }
            // The languages come from EasyTranslationLanguageConfig, already checked by the
            // caller.
            string fromLanguage = EasyTranslationLanguageConfig.FromLanguage;
            string toLanguage = EasyTranslationLanguageConfig.ToLanguage;
            TranslationRequestData requestData = new TranslationRequestData()
            {
                Source = source,
                FromLanguage = fromLanguage,
                ToLanguage = toLanguage,
                SaveingPathName = savingPathName,
                CaptureDeviceName = captureDeviceName,
                RenderDeviceName = renderDeviceName,
            };

            ContentData contentData = new ContentData()
            {
                Name = "EasyTranslation",
                Content = requestData,
                ContentType = typeof(TranslationRequestData)
            };
            ClientMessage cMessage = new ClientMessage()
            {
                Msg = "EasyTranslation",
                Command = "Translation_Start",
            };
            cMessage.Content = contentData;
            // Awaited so a throwing send reaches StartEasyTranslationExecute; otherwise true is
            // returned.
            await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });
            return true;
        }
        /// <summary>
        /// Sends Translation_Stop tagged with Msg EasyTranslation; the Command alone matches the
        /// regular translation stop. Errors are logged, and true is returned.
        /// </summary>
        private async Task<bool> StopEasyTranslationPrivate()
        {
            try
            {
                ClientMessage cMessage = new ClientMessage()
                {
                    Msg = "EasyTranslation",
                    Command = "Translation_Stop",
                };
                await Task.Run(() => { SpeechServiceManager.Instance.SendMessageToService(cMessage); });

            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StopEasyTranslationPrivate", "Exception={0}", ex.Message);
            }
            return true;
        }
        /// <summary>
        /// Applies the same mapping as ProcessTranslationMessage to EasyTranslationStatus and the
        /// easy translation event. It expects a TranslationStatusContent payload, ignores anything
        /// else and logs exceptions.
        /// </summary>
        public void ProcessEasyTranslationMessage(ServiceMessage message)
        {
            try
            {
                if (message is null || !(message?.Content?.Content is TranslationStatusContent statusContent))
                {
                    return;
                }
                switch (statusContent.Status)
                {
                    // An empty error code gives Initialized and any code gives Stopped; Started is
                    // raised in both cases.
                    case EngineTranslationStatus.Start:
                        if (string.IsNullOrEmpty(statusContent.ErrorCode))
                        {
                            EasyTranslationStatus = SpeechServiceStatus.Initialized;
                        }
                        else
                        {
                            EasyTranslationStatus = SpeechServiceStatus.Stopped;
                        }

                        InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.Started,
                            Status = EasyTranslationStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode,
                        });

                        break;
                    // The result args match the translation ones without SpeakerId and DislodId; a
                    // negative intensity becomes -1 in BalValue, and missing Data gives nulls and
                    // false flags.
                    case EngineTranslationStatus.Data:
                        {
                            ServiceTranslationEventArgs args = new ServiceTranslationEventArgs
                            {
                                BalValue = statusContent.Intensity >= 0 ? statusContent.Intensity : -1,
                                SentenceId = statusContent.Data?.SentenceId,
                                SequenceID = statusContent.Data?.SequenceID,
                                IsNewSentence = statusContent.Data?.IsNew ?? false,
                                IsEnd = statusContent.Data?.IsEnd ?? false,
                                Type = SpeechServiceEventType.ResultReceived,
                                Status = EasyTranslationStatus,
                                SourceText = statusContent.Data?.SourceText,
                                TargetText = statusContent.Data?.TargetText,
                                CurrentTime = statusContent.Data?.CurrentTime,
                                CurrentOffset = statusContent.Data?.CurrentOffset,
                                SourceLang = statusContent.Data?.SourceLang,
                                TargetLang = statusContent.Data?.Targetlang,
                                Data = message

                            };

                            InvokeEasyTranslationEvent(this, args);
                        }
                        break;
                    // Stop and Error both set Stopped and raise StartFailed with the engine's
                    // message and code.
                    case EngineTranslationStatus.Stop:
                    case EngineTranslationStatus.Error:
                        EasyTranslationStatus = SpeechServiceStatus.Stopped;
                        InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.StartFailed,
                            Status = EasyTranslationStatus,
                            ErrorMsg = statusContent.ErrorMsg,
                            ErrorCode = statusContent.ErrorCode
                        });
                        break;

                    // The raw intensity is forwarded without clamping.
                    case EngineTranslationStatus.VolumeLevel:
                        ServiceTranslationEventArgs eventArgsSoundIntensity = new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.SoundIntensity,
                            Status = EasyTranslationStatus,
                            SoundIntensity = statusContent.Intensity,
                        };
                        InvokeEasyTranslationEvent(this, eventArgsSoundIntensity);
                        break;
                    // Warnings carry only ErrorMsg here.
                    case EngineTranslationStatus.Warning:
                        InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs()
                        {
                            Type = SpeechServiceEventType.Warning,
                            Status = EasyTranslationStatus,
                            ErrorMsg = statusContent.ErrorMsg
                        });
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ProcessEasyTranslationMessage", "Exception={0}", ex.Message);
            }
        }
        /// <summary>
        /// Disconnect handler: forces EasyTranslationStatus to Stopped locally and raises
        /// StartFailed, like the translation version, and sends nothing to the service.
        /// </summary>
        public void TryToStopEasyTranslationWhenDisconnect()
        {
            if (EasyTranslationStatus != SpeechServiceStatus.Stopped)
            {
                EasyTranslationStatus = SpeechServiceStatus.Stopped;
                InvokeEasyTranslationEvent(this, new ServiceTranslationEventArgs() { Type = SpeechServiceEventType.StartFailed, Status = EasyTranslationStatus });
            }
        }
        #endregion EasyTranslation

    }
}
