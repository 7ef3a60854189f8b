/*
 * Tests how SpeechServiceManager starts, stops and handles replies for translation, easy
 * translation, subtitle and voice input, without a running engine. Outgoing commands are captured
 * from SendMessageToServiceEvent into _sent, and engine replies are injected through the
 * Process*Message methods. The constructor resets the shared singleton before subscribing, so none
 * of the reset's own traffic reaches _sent or _events. The reset runs in a set order: Initial, a
 * switch to Microsoft, a forced stop of each feature, then an en-US to zh-Hans language update.
 * Dispose only unsubscribes, so the manager's state carries over into the next test's constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evritra.Voice.Common;
using Evritra.Voice.VoiceSpeechService;
using Xunit;

namespace EvritraVoice.Tests
{
    /// <summary>
    /// Drives SpeechServiceManager as the view models do: commands are caught on
    /// SendMessageToServiceEvent and engine replies are fed through Process*Message. The managers
    /// are process-wide singletons, so each test starts from a switch (which clears the language
    /// flag) and a forced stop of all four features.
    /// </summary>
    [Collection("SpeechServiceManager")]
    public class SpeechServiceTests : IDisposable
    {
        private static SpeechServiceManager Manager => SpeechServiceManager.Instance;
        /// <summary>
        /// These languages match the constructor's language update, so starts that use them pass
        /// the language check.
        /// </summary>
        private static readonly LanguageInfo EnToZh = new LanguageInfo { FromLanguage = "en-US", ToLanguage = "zh-Hans" };

        /// <summary>
        /// Some tests poll Count with SpinWait.SpinUntil, waiting for sends that arrive after the
        /// call has returned.
        /// </summary>
        private readonly ConcurrentQueue<ClientMessage> _sent = new ConcurrentQueue<ClientMessage>();
        private readonly List<EventArgs> _events = new List<EventArgs>();

        public SpeechServiceTests()
        {
            Manager.Initial();
            Manager.SwitchSpeechService(SpeechServiceType.Microsoft).GetAwaiter().GetResult();
            Manager.TryToStopTranslationWhenDisconnect();
            Manager.TryToStopSubtitleWhenDisconnect();
            Manager.TryToStopVoiceinputWhenDisconnect();
            Manager.TryToStopEasyTranslationWhenDisconnect();
            Manager.UpdateVoiceToTextConfig(Languages("en-US", "zh-Hans"));

            Manager.SendMessageToServiceEvent += OnSent;
            Manager.SpeechTranslationEvent += OnEvent;
            Manager.SpeechEasyTranslationEvent += OnEvent;
            Manager.SpeechSubtitleEvent += OnEvent;
            Manager.SpeechVoiceinputEvent += OnEvent;
        }

        public void Dispose()
        {
            Manager.SendMessageToServiceEvent -= OnSent;
            Manager.SpeechTranslationEvent -= OnEvent;
            Manager.SpeechEasyTranslationEvent -= OnEvent;
            Manager.SpeechSubtitleEvent -= OnEvent;
            Manager.SpeechVoiceinputEvent -= OnEvent;
        }

        private void OnSent(object sender, ClientMessage message) => _sent.Enqueue(message);

        private void OnEvent(object sender, EventArgs e) => _events.Add(e);

        /// <summary>
        /// Formats each message as "Msg/Command", for example "Translation/Translation_Start", in
        /// send order.
        /// </summary>
        private string[] Commands => _sent.Select(m => m.Msg + "/" + m.Command).ToArray();

        private static LanguagesConfigData Languages(string from, string to) => new LanguagesConfigData
        {
            FromLanguages = new List<LanguagesConfigItem> { new LanguagesConfigItem { ID = from } },
            ToLanguages = new List<LanguagesConfigItem> { new LanguagesConfigItem { ID = to } },
        };

        /// <summary>
        /// The reply's Msg also becomes the content name.
        /// </summary>
        private static ServiceMessage Reply(string msg, object content) =>
            new ServiceMessage { Msg = msg, Content = new ContentData { Name = msg, Content = content } };

        private static async Task StartRunningTranslation()
        {
            await Manager.StartTranslation(VoiceSourceType.Microphone, EnToZh, "p", "cap", "ren");
            // Feeding the Start status moves translation from IsStarting to Running. This helper
            // sends exactly one command.
            Manager.ProcessTranslationMessage(Reply("Translation", new TranslationStatusContent { Status = EngineTranslationStatus.Start }), 0);
        }

        [Fact]
        public async Task BackEndLifeCycleInitialOnceAndUnInitialStopsRunningFeatures()
        {
            // Initial returns false because the constructor already initialized the manager.
            Assert.False(Manager.Initial());
            Assert.Equal(new[] { VoiceSourceType.Microphone, VoiceSourceType.Speaker }, Manager.AudioInputSources);
            await StartRunningTranslation();

            Manager.UnInitial();
            Assert.False(Manager.IsInitialized);
            // The Stop for the running translation is sent after UnInitial returns, so the test
            // waits for the second message.
            Assert.True(SpinWait.SpinUntil(() => _sent.Count == 2, 5000));
            Assert.Equal(new[] { "Translation/Translation_Start", "Translation/Translation_Stop" }, Commands);
            Assert.Equal(SpeechServiceType.None, Manager.CurrentServiceType);
            Assert.Equal(SpeechServiceStatus.Error, Manager.TranslationStatus);
            // After UnInitial, a start returns false and sends nothing, so the count stays at 2.
            Assert.False(await Manager.StartTranslation(VoiceSourceType.Microphone, EnToZh, "p", "cap", "ren"));
            Assert.Equal(2, _sent.Count);

            // Initializing again also leaves the manager ready for the next test's constructor.
            Assert.True(Manager.Initial());
        }

        [Fact]
        public async Task InitialRightAfterUnInitialKeepsTheBackEnd()
        {
            await StartRunningTranslation();

            Manager.UnInitial();
            Assert.True(Manager.Initial());
            Assert.True(SpinWait.SpinUntil(() => _sent.Count == 2, 5000));
            // Initializing right after UnInitial still lets the Stop go out, but the status stays
            // IsStopping instead of becoming Error.
            Assert.Equal(SpeechServiceStatus.IsStopping, Manager.TranslationStatus);
        }

        [Fact]
        public async Task FirstLanguageUpdateReachesTheBackEndAndLaterOnesWaitForASwitch()
        {
            var changed = new List<LanguagesConfigData>();
            // Both config events feed one list, so each accepted update appears there twice.
            EventHandler<LanguagesConfigData> onChanged = (s, e) => changed.Add(e);
            Manager.LanguageCapabilityChanged += onChanged;
            Manager.VoiceinputConfigChanged += onChanged;
            try
            {
                await Manager.SwitchSpeechService(SpeechServiceType.Microsoft);
                LanguagesConfigData first = Languages("fr-FR", "en");
                LanguagesConfigData second = Languages("de-DE", "en");

                Manager.UpdateVoiceToTextConfig(new LanguagesConfigData { FromLanguages = new List<LanguagesConfigItem>() });
                Manager.UpdateVoiceToTextConfig(first);
                Manager.UpdateVoiceToTextConfig(second);
                // The empty update raised nothing, and the first raised both events. The second
                // was ignored because no switch came between them, which leaves [first, first].
                Assert.Equal(new[] { first, first }, changed);
                Assert.Same(first, Manager.LanguageCapabilityInfo);
                Assert.Same(first, Manager.VoiceinputConfigInfo);

                await Manager.SwitchSpeechService(SpeechServiceType.Microsoft);
                Manager.UpdateVoiceToTextConfig(second);
                Assert.Same(second, Manager.LanguageCapabilityInfo);
                // After another switch, the second update is accepted and raises both events
                // again, so the count goes from 2 to 4.
                Assert.Equal(4, changed.Count);
            }
            finally
            {
                Manager.LanguageCapabilityChanged -= onChanged;
                Manager.VoiceinputConfigChanged -= onChanged;
            }
        }

        [Fact]
        public async Task StartTranslationSendsTheEngineCommandAndFollowsItsReplies()
        {
            Assert.True(await Manager.StartTranslation(VoiceSourceType.Microphone, EnToZh, "p", "cap", "ren"));
            // The status stays IsStarting until the engine's Start reply arrives.
            Assert.Equal(SpeechServiceStatus.IsStarting, Manager.TranslationStatus);
            ClientMessage sent = Assert.Single(_sent);
            Assert.Equal(("Translation", "Translation_Start", "Translation", typeof(TranslationRequestData)),
                (sent.Msg, sent.Command, sent.Content.Name, sent.Content.ContentType));
            var request = Assert.IsType<TranslationRequestData>(sent.Content.Content);
            // Microphone maps to InputSourceType.Record. The path and the capture and render names
            // pass through unchanged.
            Assert.Equal((InputSourceType.Record, "en-US", "zh-Hans", "p", "cap", "ren"),
                (request.Source, request.FromLanguage, request.ToLanguage, request.SaveingPathName, request.CaptureDeviceName, request.RenderDeviceName));

            Manager.ProcessTranslationMessage(Reply("Translation", new TranslationStatusContent { Status = EngineTranslationStatus.Start }), 0);
            Assert.Equal(SpeechServiceStatus.Running, Manager.TranslationStatus);

            var data = new TranscribeResultData { SentenceId = "s1", SequenceID = "3", SourceText = "hello", TargetText = "你好", SourceLang = "en-US", Targetlang = "zh-Hans" };
            Manager.ProcessTranslationMessage(Reply("Translation", new TranslationStatusContent { Status = EngineTranslationStatus.Data, Intensity = -5, Data = data }), 0);
            var result = (ServiceTranslationEventArgs)_events.Last();
            // The other fields are copied from the data, but BalValue comes out as -1, not the
            // intensity -5.
            Assert.Equal((SpeechServiceEventType.ResultReceived, -1, "3", "hello", "你好", "zh-Hans"),
                (result.Type, result.BalValue, result.SequenceID, result.SourceText, result.TargetText, result.TargetLang));

            Manager.ProcessTranslationMessage(Reply("Translation", new TranslationStatusContent { Status = EngineTranslationStatus.Error, ErrorCode = "NO_BALANCE" }), 0);
            var failed = (ServiceTranslationEventArgs)_events.Last();
            // An Error status reports StartFailed with the engine's error code and stops the
            // feature.
            Assert.Equal((SpeechServiceEventType.StartFailed, SpeechServiceStatus.Stopped, "NO_BALANCE"), (failed.Type, failed.Status, failed.ErrorCode));
            Assert.Equal(SpeechServiceStatus.Stopped, Manager.TranslationStatus);

            // A Start reply that carries an error code leaves the feature stopped.
            await Manager.StartTranslation(VoiceSourceType.Both, EnToZh, "p", "cap", "ren");
            Manager.ProcessTranslationMessage(Reply("Translation", new TranslationStatusContent { Status = EngineTranslationStatus.Start, ErrorCode = "E1" }), 0);
            Assert.Equal(SpeechServiceStatus.Stopped, Manager.TranslationStatus);
        }

        [Fact]
        public async Task StartWithAnUnsupportedLanguageFailsWithoutSending()
        {
            // fr-FR is not among the configured source languages, so the start is rejected.
            Assert.False(await Manager.StartTranslation(VoiceSourceType.Microphone, new LanguageInfo { FromLanguage = "fr-FR", ToLanguage = "zh-Hans" }, "p", "cap", "ren"));
            // ja is not among the configured target languages.
            Assert.False(await Manager.StartVoiceinput(VoiceSourceType.Microphone, new LanguageInfo { FromLanguage = "en-US", ToLanguage = "ja" }));

            // Both rejections happen before any command is built.
            Assert.Empty(_sent);
            var translation = _events.OfType<ServiceTranslationEventArgs>().Last();
            Assert.Equal((SpeechServiceEventType.StartFailed, SpeechServiceStatus.Stopped, "Source language is not supported", "Start translate failed"),
                (translation.Type, translation.Status, translation.ErrorMsg, translation.ErrorCode));
            var voiceinput = _events.OfType<ServiceVoiceinputEventArgs>().Last();
            Assert.Equal((SpeechServiceEventType.VoiceinputStartFailed, "Target language is not supported"), (voiceinput.Type, voiceinput.ErrorMsg));
            Assert.Equal(SpeechServiceStatus.Stopped, Manager.VoiceinputStatus);
        }

        [Fact]
        public async Task SubtitleRejectsMicrophoneAndVoiceInputRejectsBoth()
        {
            Assert.False(await Manager.StartSubtitle(VoiceSourceType.Microphone, EnToZh, "p", "cap", "ren"));
            Assert.False(await Manager.StartVoiceinput(VoiceSourceType.BOTH, EnToZh));

            Assert.Empty(_sent);
            // Parameter failures use SubtitleFailed and VoiceinputFailed, not the StartFailed
            // types. The events arrive in call order.
            var subtitle = Assert.IsType<ServiceSubtitleEventArgs>(_events[0]);
            Assert.Equal((SpeechServiceEventType.SubtitleFailed, "Invalid parameters, inputType=Microphone"), (subtitle.Type, subtitle.ErrorMsg));
            var voiceinput = Assert.IsType<ServiceVoiceinputEventArgs>(_events[1]);
            Assert.Equal((SpeechServiceEventType.VoiceinputFailed, "Invalid parameters, inputType=Both"), (voiceinput.Type, voiceinput.ErrorMsg));
        }

        [Fact]
        public async Task StartingOneFeatureStopsTheOthersTheCodeNamesButLeavesEasyTranslation()
        {
            Assert.True(await Manager.StartEasyTranslation(VoiceSourceType.BOTH, EnToZh, "p", "cap", "ren"));
            Manager.ProcessEasyTranslationMessage(Reply("EasyTranslation", new TranslationStatusContent { Status = EngineTranslationStatus.Start }), 0);
            await StartRunningTranslation();

            Assert.True(await Manager.StartVoiceinput(VoiceSourceType.Microphone, EnToZh));
            // Starting voice input sends a Stop to the running translation and leaves it
            // IsStopping.
            Assert.Equal(SpeechServiceStatus.IsStopping, Manager.TranslationStatus);
            Manager.ProcessVoiceinputMessage(Reply("VoiceInput", new VoiceInputStatusContent { Status = EngineVoiceInputStatus.Start }), 0);

            Assert.True(await Manager.StartSubtitle(VoiceSourceType.SPEAKER, EnToZh, "p", "cap", "ren"));
            // No stop is ever sent to EasyTranslation. Translation, already stopping, gets no
            // second Stop when the subtitle starts.
            Assert.Equal(new[]
            {
                "EasyTranslation/Translation_Start", "Translation/Translation_Start",
                "Translation/Translation_Stop", "VoiceInput/VoiceInput_Start",
                "VoiceInput/VoiceInput_Stop", "Subtitle/Subtitle_Start",
            }, Commands);
            // BOTH maps to RecordSpeech.
            Assert.Equal(InputSourceType.RecordSpeech, ((TranslationRequestData)_sent.First().Content.Content).Source);
            // SPEAKER maps to Speech.
            Assert.Equal(InputSourceType.Speech, ((SubtitleRequestData)_sent.Last().Content.Content).Source);
            Assert.Equal(SpeechServiceStatus.Initialized, Manager.EasyTranslationStatus);
            Assert.Equal(SpeechServiceStatus.IsStarting, Manager.SubtitleStatus);
        }

        [Fact]
        public async Task StopSendsOnceAndALostConnectionForcesStopped()
        {
            await StartRunningTranslation();
            await Manager.StopTranslation();
            // A second stop while the feature is IsStopping sends nothing.
            await Manager.StopTranslation();
            Assert.Equal(new[] { "Translation/Translation_Start", "Translation/Translation_Stop" }, Commands);
            Assert.Equal(SpeechServiceStatus.IsStopping, Manager.TranslationStatus);

            _events.Clear();
            Manager.TryToStopTranslationWhenDisconnect();
            Manager.TryToStopTranslationWhenDisconnect();
            // The first forced stop raises one StartFailed event with status Stopped. The second
            // finds the feature already stopped and raises none.
            var stopped = (ServiceTranslationEventArgs)Assert.Single(_events);
            Assert.Equal((SpeechServiceEventType.StartFailed, SpeechServiceStatus.Stopped), (stopped.Type, stopped.Status));
            Assert.Equal(SpeechServiceStatus.Stopped, Manager.TranslationStatus);
        }

        [Fact]
        public void AudioDeviceInUseIsToldToTheEngine()
        {
            Manager.SetAudioDeviceInUse(VoiceSourceType.Speaker, "Headset");

            // The device message is sent after the call returns, so the test polls for it.
            Assert.True(SpinWait.SpinUntil(() => _sent.Count == 1, 5000));
            ClientMessage sent = _sent.Single();
            Assert.Equal(("Others", "SetAudioDeviceInUse", "Others"), (sent.Msg, sent.Command, sent.Content.Name));
            var request = Assert.IsType<SetAudioDeviceInUseRequestData>(sent.Content.Content);
            Assert.Equal((VoiceSourceType.Speaker, "Headset"), (request.InputType, request.AudioDeviceName));
        }
    }
}
