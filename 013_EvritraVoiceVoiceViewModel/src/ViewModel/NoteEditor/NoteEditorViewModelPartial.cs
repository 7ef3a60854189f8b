using Evritra.Voice.Common;
using Evritra.Voice.VoiceViewModel.Model.NoteEditor;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Evritra.Voice.VoiceViewModel.ViewModel.NoteEditor
{
    /// <summary>
    /// The note editor: the list of saved transcripts under the save folder, and the open note,
    /// read and written through ViewModelFilesHelper.
    /// </summary>
    public class NoteEditorViewModelPartial : VoiceViewModelBase
    {
        private const string ClassName = "NoteEditorViewModelPartial";
        private ObservableCollection<TranslatorHistoryRecordItem> _noteList = new ObservableCollection<TranslatorHistoryRecordItem>();
        private TranslatorHistoryRecordItem _selectedNote;
        private NoteDetail _noteDetail;
        private bool _isShowDetailPageToast;
        private bool _isShowListPageToast;

        public NoteEditorViewModelPartial()
        {
            ViewModelManager.Instance.CheckFeaturesBeforeExitEvent += CheckBeforeExitAsync;
        }

        public event EventHandler NavigateDetailEvent;
        public event EventHandler<ObservableCollection<TranslateItem>> TranslateItemsCompleted;
        public event EventHandler<TranslateItem> TranslatedEvent;
        public event EventHandler<Tuple<TimeSpan?, TimeSpan?>> PlayDurationEvent;
        public event EventHandler<TranslateItem> PlayFromPositionEvent;
        public event EventHandler ExitWindowEvent;

        /// <summary>
        /// False while a note is open in the editor: an exit then goes through the editor's save
        /// prompt (ExitWindowEvent) first.
        /// </summary>
        public bool CanAppExit { get; set; } = true;

        public bool IsShowDetailPageToast
        {
            get { return _isShowDetailPageToast; }
            set { _isShowDetailPageToast = value; OnPropertyChanged("IsShowDetailPageToast"); }
        }

        public bool IsShowListPageToast
        {
            get { return _isShowListPageToast; }
            set { _isShowListPageToast = value; OnPropertyChanged("IsShowListPageToast"); }
        }

        public ObservableCollection<TranslatorHistoryRecordItem> NoteList
        {
            get { return _noteList; }
            set { _noteList = value; OnPropertyChanged("NoteList"); }
        }

        /// <summary>
        /// Choosing a note in the list opens it in the detail page.
        /// </summary>
        public TranslatorHistoryRecordItem SelectedNote
        {
            get { return _selectedNote; }
            set
            {
                _selectedNote = value;
                OnPropertyChanged("SelectedNote");
                if (value != null)
                {
                    NoteDetail = new NoteDetail
                    {
                        TextName = value.TextName,
                        TextPath = value.TextNamePath,
                        AudioPath = value.AudioNamePath,
                        IsSupportAudio = value.IsSupportVoice,
                        IsOnlyAudio = value.IsSupportVoice && !File.Exists(value.TextNamePath)
                    };
                    NavigateDetailEvent?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public NoteDetail NoteDetail
        {
            get { return _noteDetail; }
            set { _noteDetail = value; OnPropertyChanged("NoteDetail"); }
        }

        /// <summary>
        /// Lists the transcripts (.txt) under the translation save folder, newest first, each with
        /// the recording of the same name (.wav) when there is one.
        /// </summary>
        public void LoadListPageData()
        {
            Logger.Instance.Info(ClassName, "LoadListPageData", "Begin");
            var notes = new ObservableCollection<TranslatorHistoryRecordItem>();
            try
            {
                string root = ViewModelManager.Instance.SettingViewModelInstance?.TranslateSavePath;
                if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
                {
                    foreach (var text in new DirectoryInfo(root).GetFiles("*.txt", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTime))
                    {
                        string audio = Path.ChangeExtension(text.FullName, ".wav");
                        notes.Add(new TranslatorHistoryRecordItem
                        {
                            TextName = text.Name,
                            TextNamePath = text.FullName,
                            AudioName = Path.GetFileName(audio),
                            AudioNamePath = audio,
                            IsSupportVoice = File.Exists(audio)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "LoadListPageData", "Failed for {0}", ex.Message);
            }
            NoteList = notes;
            Logger.Instance.Info(ClassName, "LoadListPageData", "End, count={0}", notes.Count);
        }

        /// <summary>
        /// Reads the open note and hands its items to the page (TranslateItemsCompleted).
        /// </summary>
        public void LoadDetailPageData()
        {
            Logger.Instance.Info(ClassName, "LoadDetailPageData", "Begin");
            if (NoteDetail == null)
            {
                return;
            }
            var items = ViewModelFilesHelper.Instance.ReadTranslateItemFromFile(NoteDetail.TextPath);
            TranslateItemsCompleted?.Invoke(this, new ObservableCollection<TranslateItem>(items));
            Logger.Instance.Info(ClassName, "LoadDetailPageData", "End, count={0}", items.Count);
        }

        /// <summary>
        /// Writes the edited items to a file in the temp folder for export and returns its path.
        /// </summary>
        public string CreateExporTempFile(List<TranslateItem> items)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(NoteDetail?.TextName ?? "note"));
            File.Delete(path + ".txt");
            ViewModelFilesHelper.Instance.WriteTranslateItemsToTXTFile(path, items);
            return path + ".txt";
        }

        /// <summary>
        /// Replaces the open note's transcript with the edited items.
        /// </summary>
        public Task SaveToFileAsync(List<TranslateItem> items)
        {
            return Task.Run(() =>
            {
                Logger.Instance.Info(ClassName, "SaveToFileAsync", "Begin");
                string textPath = NoteDetail?.TextPath;
                if (string.IsNullOrEmpty(textPath))
                {
                    return;
                }
                File.Delete(textPath);
                ViewModelFilesHelper.Instance.WriteTranslateItemsToTXTFile(Path.ChangeExtension(textPath, null), items);
                Logger.Instance.Info(ClassName, "SaveToFileAsync", "End");
            });
        }

        /// <summary>
        /// Forgets the open note and the list when the editor window closes.
        /// </summary>
        public void Clear()
        {
            NoteDetail = null;
            _selectedNote = null;
            NoteList = new ObservableCollection<TranslatorHistoryRecordItem>();
            CanAppExit = true;
        }

        private Task<bool> CheckBeforeExitAsync()
        {
            if (!CanAppExit)
            {
                ExitWindowEvent?.Invoke(this, EventArgs.Empty);
            }
            return Task.FromResult(CanAppExit);
        }
    }
}
