/*
 * Holds one line of a meeting transcript, with its source and target text, timing, language,
 * speaker and tag, for binding to a view and for saving. The view binds to the Display texts,
 * which start as copies of the stored texts and can be edited apart from them. IsChanged compares
 * the two pairs of texts to find unsaved edits. Saving goes through GetObjectData, which writes
 * the display texts under the stored-text keys, and the serialization constructor reads them back
 * into both pairs. MeetingHistoryFile groups a header with an observable list of these items.
 */
using Evritra.Voice.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using Evritra.Voice.DataModels;
using System.Collections.ObjectModel;

namespace Evritra.Voice.VoiceViewModel.Model.HistoryStore
{
    /// <summary>
    /// Serialized only through GetObjectData and the serialization constructor, so the stored keys
    /// come from those two members rather than from the fields.
    /// </summary>
    [Serializable]
    public class MeetingHistoryContentItem : INotifyPropertyChanged, ISerializable
    {
        /// <summary>
        /// The text-pair constructor sets this to Transcribe; the parameterless constructor leaves
        /// it at the enum's default value.
        /// </summary>
        public MeetingContentItemType ContentType;
        /// <summary>
        /// Null means no offset is known, and GetObjectData then leaves the key out.
        /// </summary>
        public TimeSpan? TimeStartOffset;
        public TimeSpan? TimeEndOffset;
        public string SourceText;
        public string TargetText;
        public string SentenceId;
        /// <summary>
        /// Manual change flag. It is combined with the text comparisons in IsChanged, so clearing
        /// it does not hide edited display text.
        /// </summary>
        bool _isChanged = false;
        [NonSerialized]
        private string displaySourceText;
        [NonSerialized]
        private string displayTargetText;
        /// <summary>
        /// Assigned only through the IsNullDisplayText setter. Constructors fill the display fields
        /// directly, so it stays false until a display setter runs.
        /// </summary>
        private bool _isNullDisplayText;

        public string _speaker;
        private string _tag = null;
        private bool _ifHasTag = false;
        public DateTime? TimeStamp { get => _timeStamp; set { _timeStamp = value; OnPropertyChanged(nameof(TimeStamp)); } }
        /// <summary>
        /// Leaves every field at its default, including a null ItemSpeaker.
        /// </summary>
        public MeetingHistoryContentItem() { }
        public MeetingHistoryContentItem(string sourceText, string targetText)
        {
            SourceText = sourceText;
            TargetText = targetText;
            displaySourceText = SourceText;
            displayTargetText = TargetText;
            ContentType = MeetingContentItemType.Transcribe;
        }

        private DateTime? _timeStamp;
        /// <summary>
        /// Each key is read only if present, because SerializationInfo.GetValue throws on a missing
        /// name. Payloads that lack newer keys can therefore still load.
        /// </summary>
        public  MeetingHistoryContentItem(SerializationInfo info, StreamingContext context)
        {
            // Collects the stored key names first so that every later read can be guarded by
            // Contains.
            List<string> keys = new List<string>();
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while(enumerator.MoveNext())
            { 
                keys.Add(enumerator.Name);
            }

            if (keys.Contains("ContentType"))
                ContentType = (MeetingContentItemType)info.GetValue("ContentType", typeof(MeetingContentItemType));
            else
                ContentType = MeetingContentItemType.Transcribe;
            // Falls back to an older key name, "TimeOffset", when "TimeStartOffset" is absent.
            if (keys.Contains("TimeStartOffset"))
                TimeStartOffset = (TimeSpan)info.GetValue("TimeStartOffset", typeof(TimeSpan));
            else if (keys.Contains("TimeOffset"))
                TimeStartOffset = (TimeSpan)info.GetValue("TimeOffset", typeof(TimeSpan));
            if (keys.Contains("TimeEndOffset"))
                TimeEndOffset = (TimeSpan)info.GetValue("TimeEndOffset", typeof(TimeSpan));
            if (keys.Contains("TimeStamp"))
                TimeStamp = (DateTime)info.GetValue("TimeStamp", typeof(DateTime));
            // Copies the loaded text into the display field as well, so a freshly loaded item has
            // matching pairs and IsChanged is false unless the flag is set.
            if (keys.Contains("SourceText"))
            {
                SourceText = (string)info.GetValue("SourceText", typeof(string));
                displaySourceText = SourceText;
            }
            if (keys.Contains("TargetText"))
            {
                TargetText = (string)info.GetValue("TargetText", typeof(string));
                displayTargetText = TargetText;
            }
            if (keys.Contains(nameof(ItemSourceLanguage)))
                ItemSourceLanguage = info.GetValue(nameof(ItemSourceLanguage), typeof(LanguagesConfigItem)) as LanguagesConfigItem;
            if (keys.Contains(nameof(ItemTargetLanguage)))
                ItemTargetLanguage = info.GetValue(nameof(ItemTargetLanguage), typeof(LanguagesConfigItem)) as LanguagesConfigItem;

            // Written under the field's name, so the key read here is "_speaker".
            if (keys.Contains(nameof(_speaker)))
                _speaker = (string)info.GetValue(nameof(_speaker), typeof(string));
            if (keys.Contains(nameof(Tag)))
                Tag = (string)info.GetValue(nameof(Tag), typeof(string));
            if (keys.Contains(nameof(IfHasTag)))
                IfHasTag = (bool)info.GetValue(nameof(IfHasTag), typeof(bool));
            if (keys.Contains(nameof(SentenceId)))
            {
                this.SentenceId = (string)info.GetValue(nameof(SentenceId), typeof(string));
            }
            // An absent speaker becomes a new empty Speaker, so an item deserialized from a
            // payload without this key never has a null ItemSpeaker.
            if (keys.Contains(nameof(ItemSpeaker)))
                ItemSpeaker = (Speaker)info.GetValue(nameof(ItemSpeaker), typeof(Speaker));
            else
                ItemSpeaker = new Speaker();
        }
        /// <summary>
        /// Saves only values that are not null. The exceptions are ContentType and IfHasTag, which
        /// are always written.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(ContentType), ContentType, typeof(MeetingContentItemType));
            // The non-null nullable value boxes as a plain TimeSpan, which matches the TimeSpan
            // cast in the constructor.
            if (TimeStartOffset != null)
                info.AddValue(nameof(TimeStartOffset), TimeStartOffset, typeof(TimeSpan));
            if (TimeEndOffset != null)
                info.AddValue(nameof(TimeEndOffset), TimeEndOffset, typeof(TimeSpan));
            if (TimeStamp!=null)
                info.AddValue(nameof(TimeStamp), TimeStamp, typeof(DateTime));
            // Writes the display text under the SourceText key. If "hi" was edited to "hello", the
            // saved and reloaded item has "hello" as both SourceText and DisplaySourceText.
            if (displaySourceText!=null)
                info.AddValue(nameof(SourceText), displaySourceText, typeof(string));
            if (displayTargetText != null)
                info.AddValue(nameof(TargetText), displayTargetText, typeof(string));
            if (ItemSourceLanguage != null)
                info.AddValue(nameof(ItemSourceLanguage), ItemSourceLanguage, typeof(LanguagesConfigItem));
            if (ItemTargetLanguage != null)
                info.AddValue(nameof(ItemTargetLanguage), ItemTargetLanguage, typeof(LanguagesConfigItem));
            if (_speaker != null)
                info.AddValue(nameof(_speaker), Speaker, typeof(string));
            if (Tag!=null)
                info.AddValue(nameof(Tag), Tag, typeof(string));
            info.AddValue(nameof(IfHasTag), IfHasTag, typeof(bool));
            if (SentenceId != null)
            {
                info.AddValue(nameof(SentenceId), SentenceId, typeof(string));
            }
            if (ItemSpeaker != null)
                info.AddValue(nameof(ItemSpeaker), ItemSpeaker, typeof(Speaker));
        }
        /// <summary>
        /// 是否有改变，若content对应的数据发生改变，则该项改变为true
        /// </summary>
        public bool IsChanged { get => _isChanged || SourceText != DisplaySourceText || TargetText != DisplayTargetText; set => _isChanged = value; }
        /// <summary>
        /// Both display setters recompute the empty flag from the two display fields. For example,
        /// if the source is "" and the target is "ok", the flag is false; it turns true only once
        /// both are null or empty.
        /// </summary>
        public string DisplaySourceText { get => displaySourceText; set { displaySourceText = value; IsNullDisplayText = string.IsNullOrEmpty(displaySourceText) && string.IsNullOrEmpty(displayTargetText); OnPropertyChanged(nameof(DisplaySourceText)); } }
        public string DisplayTargetText { get => displayTargetText; set { displayTargetText = value; IsNullDisplayText = string.IsNullOrEmpty(displaySourceText) && string.IsNullOrEmpty(displayTargetText); OnPropertyChanged(nameof(DisplayTargetText)); } }
        public bool IsNullDisplayText { get => _isNullDisplayText; set { _isNullDisplayText = value; OnPropertyChanged(nameof(IsNullDisplayText)); } }
        public string Speaker { get => _speaker; set { _speaker = value; OnPropertyChanged(nameof(Speaker)); } }
        public string Tag { get => _tag; set { _tag = value; OnPropertyChanged(nameof(Tag)); } }
        public bool IfHasTag { get=>_ifHasTag; set { _ifHasTag = value;OnPropertyChanged(nameof(IfHasTag)); } }
        LanguagesConfigItem _itemSourceLanguage;
        public LanguagesConfigItem ItemSourceLanguage { get => _itemSourceLanguage; set { _itemSourceLanguage = value; OnPropertyChanged(nameof(ItemSourceLanguage)); } }
        LanguagesConfigItem _itemTargetLanguage;
        public LanguagesConfigItem ItemTargetLanguage { get => _itemTargetLanguage; set { _itemTargetLanguage = value; OnPropertyChanged(nameof(ItemTargetLanguage)); } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name when none is passed. Setters here
        /// pass nameof explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        Speaker _itemSpeaker;
        public Speaker ItemSpeaker { get => _itemSpeaker; set { _itemSpeaker = value; OnPropertyChanged(nameof(ItemSpeaker)); } }
    }
    /// <summary>
    /// Pairs the meeting header with its transcript items. The item list starts empty rather than
    /// null, and it raises change notifications as items are added or removed.
    /// </summary>
    public class MeetingHistoryFile
    {
        public MeetingHistoryInfo header;
        public ObservableCollection<MeetingHistoryContentItem> content = new ObservableCollection<MeetingHistoryContentItem>();
    }
}
