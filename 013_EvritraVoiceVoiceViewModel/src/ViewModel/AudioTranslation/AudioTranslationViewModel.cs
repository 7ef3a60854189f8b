/*
 * Drives an audio translation screen. The user picks a local .wav file, its length in seconds is
 * read through the Windows shell, and the file is accepted only when the current account balance
 * covers that many seconds. OpenFileCommand and TranslateCommand both go through OpenLocalFile,
 * which shows the dialog, stores the path and title, and runs the balance check. Only the open
 * command then records the duration and sets AudioTimeEnd to the full length. ExchangeLangCommand
 * swaps the source and target languages held in ConfigInstance unless IsTranslating is set, and
 * every property raises PropertyChanged so the bound view refreshes.
 */
using Evritra.Voice.Common;
using Evritra.Voice.VoiceViewModel.ViewModel.common;
using Evritra.Voice.VoiceViewModel.ViewModel.Transcribe;
using System;
using System.Windows;
using Evritra.Voice.VoiceViewModel.Model.AudioTranslation;
using Shell32;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Evritra.Voice.VoiceViewModel.ViewModel.AudioTranslation
{
    public class AudioTranslationViewModel : VoiceViewModelBase
    {
        /// <summary>
        /// Language settings are built for the AudioTranslation view type, and the swap command
        /// edits this instance's current source and target in place.
        /// </summary>
        private TranscribeLanguageConfig _configInstance = new TranscribeLanguageConfig(ViewType.AudioTranslation);

        private bool _isFirstAdd;
        private string _filePah;
        private string _title;
        private TimeSpan _audioTimeSpan;
        private TimeSpan _audioTimeBegin;
        private TimeSpan _audioTimeEnd;
        private TimeSpan _expectTime;
        private double _progress;
        private TimeSpan _needTime;
        private bool _isTranslating;
        private int _recordTimes;
        private ObservableCollection<AudioTranslationRecordItem> _audioRecords;

        public bool IsFirstAdd
        {
            get { return _isFirstAdd; }
            set { _isFirstAdd = value; OnPropertyChanged("IsFirstAdd"); }
        }
        public string FilePath
        {
            get { return _filePah; }
            set { _filePah = value; OnPropertyChanged("FilePath"); }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }
        public TimeSpan AudioTimeSpan
        {
            get { return _audioTimeSpan; }
            set { _audioTimeSpan = value; OnPropertyChanged("AudioTimeSpan"); }
        }
        public TimeSpan AudioTimeBegin
        {
            get { return _audioTimeBegin;  }
            set { _audioTimeBegin = value; OnPropertyChanged("AudioTimeBegin"); }
        }
        public TimeSpan AudioTimeEnd
        {
            get {  return _audioTimeEnd;  }
            set { _audioTimeEnd = value; OnPropertyChanged("AudioTimeEnd"); }
        }
        public TranscribeLanguageConfig ConfigInstance
        {
            get {  return _configInstance; }
            set { _configInstance = value; OnPropertyChanged("ConfigInstance"); }
        }
        public TimeSpan ExpectTime
        {
            get { return _expectTime; }
            set { _expectTime = value; OnPropertyChanged("ExpectTime"); }
        }
        public double Progress
        {
            get {  return _progress; }
            set { _progress = value; OnPropertyChanged("Progress"); }
        }
        public TimeSpan NeedTime
        {
            get { return _needTime; }
            set { _needTime = value; OnPropertyChanged("NeedTime"); }
        }
        public bool IsTranslating
        {
            get { return _isTranslating; }
            set { _isTranslating = value;  OnPropertyChanged("IsTranslating"); }
         }
        public int RecordTimes
        {
            get { return _recordTimes; }
            set { _recordTimes = value; OnPropertyChanged("RecordTimes"); }
        }
        public ObservableCollection<AudioTranslationRecordItem> AudioRecords
        {
            get { return _audioRecords; }
            set { _audioRecords = value; OnPropertyChanged("AudioRecords"); }
        }


        private DelegateCommand _openFileCommand;
        public DelegateCommand OpenFileCommand
        {
            get { return _openFileCommand; }
            set { _openFileCommand = value; OnPropertyChanged("OpenFileCommand"); }
        }

        private DelegateCommand _translateCommand;
        public DelegateCommand TranslateCommand
        {
            get {  return _translateCommand; }
            set {  _translateCommand = value; OnPropertyChanged("TranslateCommand"); }
        }

        private DelegateCommand _exchangeLangCommand;
        public DelegateCommand ExchangeLangCommand
        {
            get { return _exchangeLangCommand; }
            set { _exchangeLangCommand = value; OnPropertyChanged("ExchangeLangCommand"); }
        }
        private DelegateCommand _historyCommand;
        public DelegateCommand HistoryCommand
        {
            get { return _historyCommand; }
            set { _historyCommand = value; OnPropertyChanged("HistoryCommand"); }
        }

        public AudioTranslationViewModel()
        {
            // Every command's can-execute predicate returns true, so the bound controls stay
            // enabled and guards such as the translating check live inside the handlers.
            OpenFileCommand = new DelegateCommand(OnOpenFileCommandExecute, (p) =>
            {
                return true;
            });

            TranslateCommand = new DelegateCommand(OnTranslateCommandExecute, (p) =>
            {
                return true;
            });

            ExchangeLangCommand = new DelegateCommand(OnExchangeLanguageExecute, (p) =>
            {
                return true;
            });

            HistoryCommand = new DelegateCommand(OnHistoryCommandExecute, (p) =>
            {
                return true;
            });
        }

        /// <summary>
        /// Runs only when OpenLocalFile accepted the file. The duration is queried from the shell a
        /// second time here, so a file whose details cannot be read gives a zero-length span rather
        /// than an error.
        /// </summary>
        private void OnOpenFileCommandExecute(object obj)
        {
            if (OpenLocalFile())
            {
                IsFirstAdd = true;
                AudioTimeSpan = TimeSpan.FromSeconds(GetWAVFileTime(FilePath));
                // The end marker starts at the full length, so a 00:03:25 file gives an
                // AudioTimeEnd of 205 seconds. AudioTimeBegin is not touched and keeps its earlier
                // value.
                AudioTimeEnd = _audioTimeSpan;
            }
        }

        private void OnTranslateCommandExecute(object obj)
        {
            // The boolean result is discarded, so this handler only lets the user choose a file
            // and updates FilePath and Title.
            OpenLocalFile();
        }

        /// <summary>
        /// Swapping is skipped while IsTranslating is set. The new source is the item in
        /// SupportedSourceLanguages whose ID equals the current target's ID. If no such item
        /// exists, the source is left as it is, yet the target still becomes the old source, so
        /// both can end up equal. A null current target throws inside the loop before any
        /// assignment; the exception is only logged and the selection stays unchanged.
        /// </summary>
        public void OnExchangeLanguageExecute(object obj)
        {
            try
            {
                Logger.Instance.Info("AudioTranslationViewModel", "OnExchangeLanguageExecute", "Begin");
                if (_isTranslating)
                {
                    return;
                }
                // The old source is kept before it is overwritten, and it becomes the new target
                // as the item from the source list, not a matching item from the target list.
                LanguagesConfigItem tmp = _configInstance.CurrentSourceLanguage;
                foreach (LanguagesConfigItem item in _configInstance.SupportedSourceLanguages)
                {

                    if (item.ID == _configInstance.CurrentTargetLanguage.ID)
                    {
                        _configInstance.CurrentSourceLanguage = item;
                        break;
                    }
                }
                _configInstance.CurrentTargetLanguage = tmp;
                Logger.Instance.Info("AudioTranslationViewModel", "OnExchangeLanguageExecute", "End");
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("AudioTranslationViewModel", "OnExchangeLanguageExecute", "Failed for {0}", ex.Message);
            }
        }

        private void OnHistoryCommandExecute(object obj)
        {

        }

        /// <summary>
        /// 打开本地文件 
        /// </summary>
        private bool OpenLocalFile()
        {
            // The filter has an empty description and the pattern *.wav*, which also matches
            // extensions that merely start with .wav.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "|*.wav*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                FilePath = dialog.FileName;
                Title = dialog.SafeFileName;
                
            }
            // The check runs even when the dialog is cancelled, using the previously stored path.
            // A cancel after an earlier valid choice therefore still returns true, and a cancel
            // with no path ever chosen returns false.
            if (!CanVoiceToTextTranslate(_filePah))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts a path only if it is not blank and the account's total balance is at least the
        /// file length in seconds; for example, a 205-second file against a balance of 200 is
        /// rejected. A file whose length cannot be read counts as 0 seconds and passes whenever the
        /// balance is not negative.
        /// </summary>
        private bool CanVoiceToTextTranslate(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            int needtime = GetWAVFileTime(path);
            if (BalanceManager.Instance.CurrentAccount.AllBalanceValue < needtime)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the file length in whole seconds. It asks the shell object created from this
        /// CLSID for the folder and item, then reads detail column 27 on OS major version 6 or
        /// later and column 21 before that. The text is split on colons and read as hours, minutes
        /// and seconds, so 01:02:03 gives 3600 + 120 + 3 = 3723. Any failure, such as a path
        /// without a backslash, a missing file, fewer than three parts or non-numeric text, returns
        /// 0.
        /// </summary>
        private int GetWAVFileTime(string path)
        {
            try
            {
                Type shellAppType = Type.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000"));
                dynamic shell = Activator.CreateInstance(shellAppType);
                Folder fd = shell.NameSpace(path.Substring(0, path.LastIndexOf("\\")));
                FolderItem fdi = fd.ParseName(path.Substring(path.LastIndexOf("\\") + 1));
                string time = string.Empty;
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    time = fd.GetDetailsOf(fdi, 27);
                }
                else
                {
                    time = fd.GetDetailsOf(fdi, 21);
                }
                string[] strs = time.Split(':');
                return int.Parse(strs[0]) * 60 * 60 + int.Parse(strs[1]) * 60 + int.Parse(strs[2]);
            }catch(Exception)
            {
                return 0;
            }
        }
    }
}
