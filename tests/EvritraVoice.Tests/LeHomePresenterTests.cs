using System;
using System.Collections.Generic;
using System.Reflection;
using Evritra.Voice.LeHomePresenter;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using Evritra.Voice.LeHomePresenter.Directive;
using Evritra.Voice.LeHomePresenter.Lib;
using Evritra.Voice.LeHomePresenter.Player;
using Evritra.Voice.LeHomePresenter.Service;
using Newtonsoft.Json;
using Xunit;

namespace EvritraVoice.Tests
{
    public class LeHomePresenterTests
    {
        /// <summary>
        /// Takes a page's place in TemplateHandler's parser table and keeps the template bean that
        /// the directive brings there. It stops the directive at that point: from the page's parser
        /// on (its data model is a class nested in the WPF window) the card is WPF.
        /// </summary>
        private class Page : IParseData
        {
            public List<object> Beans = new List<object>();

            public NavigationService.CombinedData execute(object payload)
            {
                Beans.Add(payload);
                throw new NotSupportedException("the card window is WPF");
            }
        }

        private static List<object> Shown(string page, Action directives)
        {
            var parsers = (Dictionary<string, object>)typeof(TemplateHandler)
                .GetField("_parseDataDict", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(TemplateHandler.GetInstance());
            object real = parsers[page];
            var seen = new Page();
            parsers[page] = seen;
            try
            {
                directives();
            }
            finally
            {
                parsers[page] = real;
            }
            return seen.Beans;
        }

        private static T Directive<T>(string page, string json)
        {
            // The template JSON as the service sends it: a string.
            return Assert.IsType<T>(Assert.Single(Shown(page, () => LeHomeManager.Instance.OnTemplateRuntime("dlg", json))));
        }

        private static string VcnInfo(object bean)
        {
            return JsonConvert.SerializeObject(TemplateHandler.GetInstance().GetVcnInfo(bean, bean.GetType()));
        }

        [Fact]
        public void TemplateDirectivesReachTheirPageWithTheirVoiceControlInfo()
        {
            var list2 = Directive<XUITmpList2>("List2", """
                {"type":"List2","token":"tk","content":{"title":"Songs","skillId":"s1",
                 "btnRefresh":{"token":"r1","title":"Refresh"},
                 "contentList2":{"tip":{"title":"Try","query":"next one"},
                  "elems":[{"token":"e1","title":"A","memo":"m1"},{"token":"e2","title":"B"}]}}}
                """);
            Assert.Equal("Songs", list2.content.title);
            Assert.Equal("next one", list2.content.contentList2.tip.query);
            Assert.Equal("""{"buttons":[{"elementToken":"r1","name":"Refresh"}],"items":[{"elementToken":"e1","name":"A","number":1},{"elementToken":"e2","name":"B","number":2}],"templateToken":"tk"}""",
                VcnInfo(list2));

            var body1 = Directive<XUITmpBody1>("Body1", """
                {"type":"Body1","token":"b1","content":{"title":"Weather",
                 "contentBody1":{"title":"Sunny","subTitle1":"25 C","memo":"No rain"}}}
                """);
            Assert.Equal("25 C", body1.content.contentBody1.subTitle1);
            Assert.Equal("""{"buttons":null,"items":null,"templateToken":"b1"}""", VcnInfo(body1));

            var dialog = Directive<XUITmpDialog>("Dialog", """
                {"type":"Dialog","token":"d1","content":{"title":"Chat",
                 "contentDialog":{"actionType":"Replace","title":"Talk","dialogList":[
                  {"site":"R","dialogText":"Hi"},{"site":"L","dialogText":"Hello","headImgUrl":"u"}]}}}
                """);
            Assert.Equal("Hello", dialog.content.contentDialog.dialogList[1].dialogText);
            Assert.Equal("""{"buttons":null,"items":[{"elementToken":"d1","name":"Talk","number":1}],"templateToken":"d1"}""",
                VcnInfo(dialog));
        }

        [Fact]
        public void AudioCardsReplaceAllShowsAtOnceAndEnqueueWaitsForTheTrackToEnd()
        {
            string Card(string id, string behavior) => $$$"""
                {"type":"AudioPlayer2","token":"{{{id}}}","content":{"title":"News","contentAudioPlayer2":{
                 "title":"{{{id}}}","audioId":"{{{id}}}","fileDuration":"3:05","playBehavior":"{{{behavior}}}",
                 "tipList":[{"title":"More","query":"more"}]}}
                }
                """;

            var shown = Shown("AudioPlayer2", () =>
            {
                LeHomeManager.Instance.OnTemplateRuntime("dlg", Card("t1", "REPLACE_ALL"));
                LeHomeManager.Instance.OnTemplateRuntime("dlg", Card("t2", "ENQUEUE"));
                Assert.Equal("t2", TemplateHandler.audioStartPlayer.audioItem.stream.token);
                // The current track ends (AudioPlayer on BgPlayer's ENDED): the queued card comes up.
                Template.Instance.LaunchAudioTemplateQueue();
                LeHomeManager.Instance.OnTemplateRuntime("dlg", Card("t3", "REPLACE_ALL"));
            });
            Assert.Equal(new[] { "t1", "t2", "t3" }, shown.ConvertAll(bean => ((XUITmpAudioPlayer2)bean).token));
        }

        private class Player : IMsgInterrupt
        {
            public string Log = "";
            public void OnInterruptIn() { Log += "in "; }
            public void OnInterruptOut() { Log += "out "; }
        }

        [Fact]
        public void InterruptionsDuckAudioAndVideoUntilTheLastOneEnds()
        {
            Player audio = new Player(), video = new Player(), tts = new Player(), tone = new Player();
            var mgr = new PlayerMgr();
            mgr.RegAudioPlayer(audio);
            mgr.RegVideoPlayer(video);
            mgr.RegTTSPlayer(tts);
            mgr.RegTonePlayer(tone);

            mgr.WakeupBegin();
            mgr.TTSPlayBegin();
            mgr.TTSPlayEnd();
            Assert.Equal("in in ", audio.Log);
            mgr.WakeupEnd();
            Assert.Equal("in in out ", audio.Log);
            Assert.Equal("in in out ", video.Log);
            Assert.Equal("in in ", tone.Log);

            mgr.TonePlayBegin();
            mgr.AbortTTSPlay();
            mgr.TonePlayEnd();
            Assert.Equal("in in out in out ", video.Log);
            // TTS is interrupted by wake, tone and abort, and never restored by PlayerMgr.
            Assert.Equal("in in in ", tts.Log);
        }

        [Fact]
        public void TrackDurationsReadAsMinutesOrHoursAndBadTextIsRejected()
        {
            Assert.Equal("185", ViewLib.GetTotalSecond("3:05"));
            Assert.Equal("3723", ViewLib.GetTotalSecond("1:02:03"));
            Assert.Throws<FormatException>(() => ViewLib.GetTotalSecond("3:5x"));
        }
    }
}
