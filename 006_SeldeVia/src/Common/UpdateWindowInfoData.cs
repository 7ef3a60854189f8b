/*
 * View model for the update window. Each property setter stores its value and then raises
 * PropertyChanged, naming the property through CallerMemberName. The event fires on every
 * assignment, even when the value is unchanged. DownloadSize and TotalSize are doubles, the type
 * the download progress converters accept.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SeldeVia.Common
{
    public class UpdateWindowInfoData : INotifyPropertyChanged
    {
        private string _mainContent;
        private string _subContent;
        private string _updateDetails;
        private double _downloadSize;
        private double _totalSize;

        public string MainContent { get => _mainContent; set { _mainContent = value; OnPropertyChanged(); } }
        public string SubContent { get => _subContent; set { _subContent = value; OnPropertyChanged(); } }
        public string UpdateDetails { get => _updateDetails; set { _updateDetails = value; OnPropertyChanged(); } }
        public double DownloadSize { get => _downloadSize; set { _downloadSize = value; OnPropertyChanged(); } }
        public double TotalSize { get => _totalSize; set { _totalSize = value; OnPropertyChanged(); } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers, the null-conditional invoke skips raising the event.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
