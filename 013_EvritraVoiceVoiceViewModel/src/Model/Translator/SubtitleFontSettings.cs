/*
 * Holds the subtitle font size and colour as data-contract members that notify bindings when they
 * change. Each setter stores the new value and passes its string form to
 * ClientConfigManager.Instance.Write under section "setting", keyed by the property name. Only
 * then does it raise PropertyChanged.
 */
using Evritra.Voice.Common;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Evritra.Voice.VoiceViewModel.Model.Translator
{
    [DataContract]
    public class SubtitleFontSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, so this check keeps the raise from
            // throwing NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private double _subtitle_FontSize = 40.0;
        [DataMember]
        public double Subtitle_FontSize
        {
            get
            {
                return _subtitle_FontSize;
            }
            // There is no equality check: assigning the current value still writes the setting and
            // raises the notification.
            set
            {
                _subtitle_FontSize = value;
                ClientConfigManager.Instance.Write("setting", "Subtitle_FontSize", value.ToString(), false);
                this.OnPropertyChanged("Subtitle_FontSize");
            }
        }

        [DataMember]
        public E_SubtileFontColor Subtitle_FontColor
        {
            get
            {
                return _subtitle_FontColor;
            }
            set
            {
                _subtitle_FontColor = value;
                ClientConfigManager.Instance.Write("setting", nameof(Subtitle_FontColor), value.ToString(), false);
                this.OnPropertyChanged(nameof(Subtitle_FontColor));
            }
        }
        /// <summary>
        /// This is the starting colour for a newly constructed instance, just as the size field
        /// starts at 40.0.
        /// </summary>
        private E_SubtileFontColor _subtitle_FontColor = E_SubtileFontColor.BlueSky;
    }
}
