/*
 * Raises PropertyChanged with the given name so WPF bindings refresh; view model setters call
 * OnPropertyChanged after storing the new value.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SeldeVia.ViewModel
{
    [DataContract]
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
