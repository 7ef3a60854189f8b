using System;

namespace Evritra.Voice.VoiceViewModel.Common
{
    /// <summary>
    /// DelegateCommand over a typed action and predicate; the parameter is cast to T.
    /// </summary>
    public class RelayCommand<T> : DelegateCommand
    {
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
            : base(p => execute((T)p), p => canExecute((T)p))
        {
        }
    }
}
