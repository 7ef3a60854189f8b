/*
 * Tests parts of LeHomePresenter that run without WPF: template beans and their voice-control
 * builders, the audio card's ENQUEUE path, PlayerMgr's interruption counting and duration parsing.
 * VcnInfo parses a directive's JSON into its bean, runs the test's own check on it, then
 * serializes the builder's result so the output can be compared as JSON text. The audio test goes
 * through LeHomeManager.Instance and reads TemplateHandler.audioStartPlayer, both static, so the
 * state one call leaves is what the next assertion sees.
 */
using System;
using System.IO;
using Evritra.Voice.LeHomePresenter;
using Evritra.Voice.LeHomePresenter.Bean.XUI.Template;
using Evritra.Voice.LeHomePresenter.Lib;
using Evritra.Voice.LeHomePresenter.Player;
using Evritra.Voice.LeHomePresenter.Service;
using Newtonsoft.Json;
using Xunit;

namespace EvritraVoice.Tests
{
    public class LeHomePresenterTests
    {
        // A template directive is parsed into its bean (Template.OnTemplateHandler), and
        // TemplateHandler then builds the page's voice-control info with the builder registered for
        // that bean type. TemplateHandler's instance also names the WPF card windows, so on plain
        // .NET these tests stop before it: they take the parse and the builder on their own.
        private static string VcnInfo<T>(GetVcnInfo builder, string json, Action<T> check)
        {
            T bean = LeJson.JsonBean<T>(json);
            // The check runs before the builder, so a field that fails to parse is reported apart
            // from a wrong builder result.
            check(bean);
            // Newtonsoft writes null members by default, which is why the Body1 case expects
            // "buttons":null and "items":null.
            return JsonConvert.SerializeObject(builder.execute(bean));
        }

        [Fact]
        public void TemplateDirectivesGiveTheirPageItsVoiceControlInfo()
        {
            // For List2, the refresh button becomes the only button, and the elements are numbered
            // from 1 in list order. The memo and the tip do not appear in the output.
            Assert.Equal("""{"buttons":[{"elementToken":"r1","name":"Refresh"}],"items":[{"elementToken":"e1","name":"A","number":1},{"elementToken":"e2","name":"B","number":2}],"templateToken":"tk"}""",
                VcnInfo<XUITmpList2>(new GetVcnInfo_List2(), """
                {"type":"List2","token":"tk","content":{"title":"Songs","skillId":"s1",
                 "btnRefresh":{"token":"r1","title":"Refresh"},
                 "contentList2":{"tip":{"title":"Try","query":"next one"},
                  "elems":[{"token":"e1","title":"A","memo":"m1"},{"token":"e2","title":"B"}]}}}
                """, list2 => Assert.Equal("next one", list2.content.contentList2.tip.query)));

            // Body1 has neither buttons nor items, so both come out null, and the token becomes
            // templateToken.
            Assert.Equal("""{"buttons":null,"items":null,"templateToken":"b1"}""",
                VcnInfo<XUITmpBody1>(new GetVcnInfo_Body1(), """
                {"type":"Body1","token":"b1","content":{"title":"Weather",
                 "contentBody1":{"title":"Sunny","subTitle1":"25 C","memo":"No rain"}}}
                """, body1 => Assert.Equal("25 C", body1.content.contentBody1.subTitle1)));

            // For Dialog, one item is built from contentDialog's title "Talk", numbered 1 and
            // carrying the template token "d1". The dialog lines themselves add no items.
            Assert.Equal("""{"buttons":null,"items":[{"elementToken":"d1","name":"Talk","number":1}],"templateToken":"d1"}""",
                VcnInfo<XUITmpDialog>(new GetVcnInfo_Dialog(), """
                {"type":"Dialog","token":"d1","content":{"title":"Chat",
                 "contentDialog":{"actionType":"Replace","title":"Talk","dialogList":[
                  {"site":"R","dialogText":"Hi"},{"site":"L","dialogText":"Hello","headImgUrl":"u"}]}}}
                """, dialog => Assert.Equal("Hello", dialog.content.contentDialog.dialogList[1].dialogText)));
        }

        [Fact]
        public void AnEnqueuedAudioCardWaitsAndOnlyMovesTheSharedPlayerToItsTrack()
        {
            // A $$$ raw string makes {{{id}}} interpolate while single braces stay literal JSON.
            // The token, title and audioId all take the given id.
            string Card(string id, string behavior) => $$$"""
                {"type":"AudioPlayer2","token":"{{{id}}}","content":{"title":"News","contentAudioPlayer2":{
                 "title":"{{{id}}}","audioId":"{{{id}}}","fileDuration":"3:05","playBehavior":"{{{behavior}}}",
                 "tipList":[{"title":"More","query":"more"}]}}
                }
                """;

            // REPLACE_ALL launches its card at once: TemplateHandler, which names the WPF card
            // windows, is reached (and can't load here).
            Assert.StartsWith("PresentationFramework", Assert.Throws<FileNotFoundException>(
                () => LeHomeManager.Instance.OnTemplateRuntime("dlg", Card("t1", "REPLACE_ALL"))).FileName);
            // ENQUEUE keeps the card on screen and launches nothing: it only moves the player.
            LeHomeManager.Instance.OnTemplateRuntime("dlg", Card("t2", "ENQUEUE"));
            // ENQUEUE moves the static shared player to the new card's stream token, t2.
            Assert.Equal("t2", TemplateHandler.audioStartPlayer.audioItem.stream.token);
            // The duration is stored in seconds: "3:05" is 3*60+5 = 185.
            Assert.Equal("185", TemplateHandler.audioStartPlayer.audioItem.cpInfo.content.fileDuration);
        }

        /// <summary>
        /// Records each interrupt call, in order, as "in " or "out ".
        /// </summary>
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
            // TTS began while the wake-up was still active, so audio has two "in" entries.
            // TTSPlayEnd added no "out" because the wake-up was still open.
            Assert.Equal("in in ", audio.Log);
            mgr.WakeupEnd();
            // Ending the last open interruption gives audio and video a single "out".
            Assert.Equal("in in out ", audio.Log);
            Assert.Equal("in in out ", video.Log);
            // In this sequence the tone player gets an "in" for the wake-up and for TTS, but no
            // "out".
            Assert.Equal("in in ", tone.Log);

            mgr.TonePlayBegin();
            mgr.AbortTTSPlay();
            mgr.TonePlayEnd();
            // Tone begin and end give video one "in" and one "out". AbortTTSPlay adds nothing to
            // video's log.
            Assert.Equal("in in out in out ", video.Log);
            // TTS is interrupted by wake, tone and abort, and never restored by PlayerMgr.
            Assert.Equal("in in in ", tts.Log);
        }

        [Fact]
        public void TrackDurationsReadAsMinutesOrHoursAndBadTextIsRejected()
        {
            // Two fields are read as minutes:seconds, so "3:05" gives 185 and "25:30" gives
            // 25*60+30 = 1530. The result is returned as a string.
            Assert.Equal("185", ViewLib.GetTotalSecond("3:05"));
            // Three fields are read as hours: 1*3600 + 2*60 + 3 = 3723.
            Assert.Equal("3723", ViewLib.GetTotalSecond("1:02:03"));
            Assert.Equal("1530", ViewLib.GetTotalSecond("25:30"));
            // A part that is not a number throws FormatException instead of being skipped.
            Assert.Throws<FormatException>(() => ViewLib.GetTotalSecond("3:5x"));
        }
    }
}
