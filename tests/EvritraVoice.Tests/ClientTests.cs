using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using Evritra.Voice.VoiceViewModel.ViewModel.NoteEditor;
using Evritra.Voice.VoiceViewModel.ViewModel.Setting;
using Xunit;

namespace EvritraVoice.Tests
{
    /// <summary>
    /// Part 001's note editor: its list and detail pages (WPF, not touched) drive 013's note editor
    /// view model. The test sets the process's documents folder and the manager's view models, so
    /// it runs apart from the others.
    /// </summary>
    [Collection("ClientNoteEditor")]
    public class ClientTests
    {
        [Fact]
        public async Task NoteEditorListsOpensEditsAndSavesATranscript()
        {
            // Transcripts are saved under Documents\WELVORO when the client's settings name no folder;
            // off Windows the documents folder is XDG_DOCUMENTS_DIR.
            string documents = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(documents, "WELVORO", "140509");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "140509123.txt"), new[] { " **** 00:00:05 **** english **** chinese", "helo", "你好" });
            string before = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", documents);
            try
            {
                // The two view models the note editor uses, made as CreateViewModelInstances makes
                // them; that method also makes the translator's, whose types load WPF.
                var manager = ViewModelManager.Instance;
                manager.SettingViewModelInstance = new SettingViewModel();
                var editor = manager.NoteEditorViewModelInstance = new NoteEditorViewModelPartial();
                ObservableCollection<TranslateItem> items = null;
                editor.TranslateItemsCompleted += (s, e) => items = e;

                editor.LoadListPageData();
                editor.SelectedNote = Assert.Single(editor.NoteList);
                editor.LoadDetailPageData();
                items[0].SourceText = "hello";
                await editor.SaveToFileAsync(items.ToList());
                editor.LoadDetailPageData();

                Assert.Equal("hello", Assert.Single(items).SourceText);
                Assert.Equal("你好", items[0].TargetText);
                Assert.Equal(TimeSpan.FromSeconds(5), items[0].CurrentOffset);
                Assert.Equal("chinese", items[0].TargetLanguage);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", before);
                Directory.Delete(documents, true);
            }
        }
    }

    [CollectionDefinition("ClientNoteEditor", DisableParallelization = true)]
    public class ClientNoteEditorCollection
    {
    }
}
