/*
 * Holds a speaker's dialog id, id and name, and converts it to and from one comma-joined line.
 * Setting Id or Name raises a property-change notification. ToString and Parse round-trip as
 * "dialog,id,name" as long as no field contains a comma.
 */
using System;


namespace Evritra.Voice.VoiceViewModel.Model.Translator
{
    [Serializable]
    public class Speaker : ViewModelBase
    {
        private string _id;
        /// <summary>
        /// DialogId
        /// </summary>
        public string DislogId { get; set; }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public override string ToString()
        {
            // If any of the three fields is null, this returns empty text, and Parse then returns
            // a Speaker with every field null.
            if (this.DislogId == null || this.Id == null || this.Name == null)
                return "";
            return this.DislogId + "," + this.Id + "," + this.Name;
        }

        public static Speaker Parse(string s)
        {
            Speaker speaker = new Speaker();
            if (string.IsNullOrEmpty(s))
                return speaker;
            string[] items = s.Split(',');
            // With fewer than three pieces, all fields stay null. Pieces after the third are
            // ignored, so "d,7,Ann,x" gives Name "Ann".
            if (items.Length >= 3)
            {
                speaker.DislogId = items[0];
                speaker.Id = items[1];
                speaker.Name = items[2];
            }
            return speaker;
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
    }
}
