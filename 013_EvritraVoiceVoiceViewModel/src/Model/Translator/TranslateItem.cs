using System;

namespace Evritra.Voice.VoiceViewModel.Model.Translator
{
    /// <summary>
    /// One sentence of a transcript: source and target text with its time. The texts notify, so a
    /// sentence that the engine keeps refining updates in place on screen.
    /// </summary>
    [Serializable]
    public class TranslateItem : ViewModelBase
    {
        private string _sourceText;
        private string _targetText;

        public string Id { get; set; }

        public string SentenceId { get; set; }

        public int SequenceID { get; set; }

        public string SourceText
        {
            get { return _sourceText; }
            set { _sourceText = value; OnPropertyChanged("SourceText"); }
        }

        public string TargetText
        {
            get { return _targetText; }
            set { _targetText = value; OnPropertyChanged("TargetText"); }
        }

        public string SourceLanguage { get; set; }

        public string TargetLanguage { get; set; }

        public TimeSpan? CurrentOffset { get; set; }

        public TimeSpan? CurrentItemStartOffset { get; set; }

        public TimeSpan? CurrentItemEndOffset { get; set; }

        public DateTime? CurrentTime { get; set; }

        public bool IsCompleted { get; set; }

        /// <summary>
        /// A blank separator row rather than a sentence.
        /// </summary>
        public bool IsTimeLine { get; set; }

        public Speaker CurrentPerson { get; set; }
    }
}
