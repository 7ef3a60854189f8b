/*
 * Tests view-model helpers: ViewModelFilesHelper's transcript files, MeetingHistoryContentItem's
 * ISerializable round trip (including an older field name), Speaker's comma-separated form, and
 * ViewModelManager's update arguments. The file test works in a new GUID-named temp folder, which
 * is deleted in finally, so runs never share files. ViewModelManager.Instance is shared, so its
 * event handler is removed in finally.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Evritra.Voice.Common;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model;
using Evritra.Voice.VoiceViewModel.Model.HistoryStore;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using Evritra.Voice.VoiceViewModel.ViewModel;
using Evritra.Voice.VoiceViewModel.ViewModel.Setting;
using Xunit;

namespace EvritraVoice.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void TranscriptFileKeepsEachSentenceOnceAndReadsBackOffsetsAndLanguages()
        {
            string folder = Path.Combine(Path.GetTempPath(), "vm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The path has no extension because the helper adds ".tmp" or ".txt" itself.
                string path = Path.Combine(folder, "140509123");
                var helper = ViewModelFilesHelper.Instance;
                var first = new TranslateItem { CurrentOffset = TimeSpan.FromSeconds(5), SourceLanguage = "english", TargetLanguage = "chinese", SourceText = "hello", TargetText = "你好" };
                helper.WriteTranslateItemToFile(path, first);
                // Writing the same item a second time keeps it only once.
                helper.WriteTranslateItemToFile(path, first);
                // A voice-input sentence has no time offset; it must not stop the items after it from being read.
                helper.WriteTranslateItemToFile(path, new TranslateItem { SourceLanguage = "english", TargetLanguage = "english", SourceText = "typed", TargetText = "typed" });
                helper.WriteTranslateItemToFile(path, new TranslateItem { CurrentOffset = TimeSpan.FromSeconds(9), SourceText = "bye", TargetText = "再见" });

                // Nine lines hold the three kept sentences. The repeated write added none.
                Assert.Equal(9, File.ReadAllLines(path + ".tmp").Length);
                var items = helper.ReadTranslateItemFromFile(path + ".tmp");
                Assert.Equal(3, items.Count);
                Assert.Equal(TimeSpan.FromSeconds(5), items[0].CurrentOffset);
                Assert.Equal("english", items[0].SourceLanguage);
                Assert.Equal("chinese", items[0].TargetLanguage);
                Assert.Equal("你好", items[0].TargetText);
                Assert.Equal(18, items[0].Id.Length);
                Assert.Null(items[1].CurrentOffset);
                Assert.Equal("typed", items[1].SourceText);
                Assert.Equal(TimeSpan.FromSeconds(9), items[2].CurrentOffset);

                // The whole-transcript file is written once; the same list again adds nothing.
                helper.WriteTranslateItemsToTXTFile(path, items);
                helper.WriteTranslateItemsToTXTFile(path, items);
                // The whole-transcript file reads back as the same three items.
                Assert.Equal(3, helper.ReadTranslateItemFromFile(path + ".txt").Count);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void HistoryEntryRoundTripKeepsEditedTextLanguagesAndSpeaker()
        {
            var item = new MeetingHistoryContentItem("hello", "你好")
            {
                TimeStartOffset = TimeSpan.FromSeconds(3),
                SentenceId = "s1",
                ItemSourceLanguage = new LanguagesConfigItem { ID = "english" },
                ItemSpeaker = Speaker.Parse("d1,3,Alice")
            };
            item.DisplaySourceText = "hello there";
            // Editing the display text marks the item as changed.
            Assert.True(item.IsChanged);

            var info = new SerializationInfo(typeof(MeetingHistoryContentItem), new FormatterConverter());
            item.GetObjectData(info, new StreamingContext());
            // Calls GetObjectData and the serialization constructor directly, so the round trip
            // needs no formatter.
            var copy = new MeetingHistoryContentItem(info, new StreamingContext());

            // The edited display text is what gets stored as SourceText.
            Assert.Equal("hello there", copy.SourceText);
            Assert.Equal("hello there", copy.DisplaySourceText);
            Assert.Equal("你好", copy.TargetText);
            // A freshly loaded copy starts out unchanged.
            Assert.False(copy.IsChanged);
            Assert.Equal(TimeSpan.FromSeconds(3), copy.TimeStartOffset);
            // TimeEndOffset was never set, so it comes back null.
            Assert.Null(copy.TimeEndOffset);
            Assert.Equal("s1", copy.SentenceId);
            Assert.Equal("english", copy.ItemSourceLanguage.ID);
            Assert.Equal("d1,3,Alice", copy.ItemSpeaker.ToString());
            Assert.False(copy.IfHasTag);

            // An older record stored the start as TimeOffset and had no speaker.
            var old = new SerializationInfo(typeof(MeetingHistoryContentItem), new FormatterConverter());
            old.AddValue("TimeOffset", TimeSpan.FromSeconds(7));
            // Only TimeOffset is present. The constructor reads it as TimeStartOffset and still
            // creates a non-null Speaker.
            var loaded = new MeetingHistoryContentItem(old, new StreamingContext());
            Assert.Equal(TimeSpan.FromSeconds(7), loaded.TimeStartOffset);
            Assert.NotNull(loaded.ItemSpeaker);
        }

        [Fact]
        public void SpeakerParseNeedsThreeFieldsAndWritesAllOrNothing()
        {
            // Only the first three comma fields are used, and "extra" is dropped.
            var speaker = Speaker.Parse("d1,3,Alice,extra");
            Assert.Equal("d1", speaker.DislogId);
            Assert.Equal("3", speaker.Id);
            Assert.Equal("Alice", speaker.Name);
            Assert.Equal("d1,3,Alice", speaker.ToString());
            // With fewer than three fields nothing is set: Id stays null and ToString gives "". A
            // null input gives the same result.
            Assert.Null(Speaker.Parse("d1,3").Id);
            Assert.Equal("", Speaker.Parse("d1,3").ToString());
            Assert.Equal("", Speaker.Parse(null).ToString());
        }

        [Fact]
        public void NewVersionArgumentSetsTheUpdateFlagAndTellsTheMainWindow()
        {
            var manager = ViewModelManager.Instance;
            // Gives ParseCommandLineArg a settings view model whose flag it can update.
            manager.SettingViewModelInstance = new SettingViewModel();
            MainWindowEventArgs raised = null;
            EventHandler<MainWindowEventArgs> handler = (s, e) => raised = e;
            manager.MainWindowEvent += handler;
            try
            {
                // This argument sets both flags and raises HasNewUpdatePackage with Args true.
                manager.ParseCommandLineArg("newversiondetected");
                Assert.True(manager.HasNewUpdatePackage);
                Assert.True(manager.SettingViewModelInstance.HasNewUpdatePackage);
                Assert.Equal(MainWindowEventType.HasNewUpdatePackage, raised.Type);
                Assert.Equal(true, raised.Args);

                // This argument clears the flags and raises the event again, now with Args false.
                manager.ParseCommandLineArg("newversionnotdetected");
                Assert.False(manager.SettingViewModelInstance.HasNewUpdatePackage);
                Assert.Equal(false, raised.Args);

                // Matching is exact: another spelling changes nothing.
                raised = null;
                manager.ParseCommandLineArg("NewVersionDetected");
                Assert.Null(raised);
                // The flag is still false from the previous argument, since the differently cased
                // one did nothing.
                Assert.False(manager.HasNewUpdatePackage);
            }
            finally
            {
                manager.MainWindowEvent -= handler;
            }
        }
    }
}
