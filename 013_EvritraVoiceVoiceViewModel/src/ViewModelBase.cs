/*
 * Supplies INotifyPropertyChanged for serializable view models: OnPropertyChanged raises
 * PropertyChanged, using the calling member's name when none is passed, and the event's backing
 * field is kept out of binary serialization.
 */
using Evritra.Voice.Localization;
using Evritra.Voice.WindowManagement;
using System;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Evritra.Voice.VoiceViewModel
{
    [Serializable]
    [DataContract]
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性变化通知
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
