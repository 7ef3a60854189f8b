/*
 * Wraps an action and a predicate as a WPF ICommand, caching the predicate's last answer and
 * raising CanExecuteChanged only when that answer changes.
 */
using System;
using System.Windows.Input;

namespace SeldeVia.ViewModel
{
    public class DelegateCommand : ICommand
    {
        public Func<object, bool> _canExecute;
        private Action<object> _exeCuteAction;
        private bool _canExecuteCache;

        public DelegateCommand(Action<object> exeCuteAction, Func<object, bool> canExecute)
        {
            this._canExecute = canExecute;
            this._exeCuteAction = exeCuteAction;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            bool temp = _canExecute(parameter);
            // The cache starts false: a predicate returning true raises the event once, and later
            // true results raise nothing, so a requery triggered by the event does not loop.
            if (_canExecuteCache != temp)
            {
                _canExecuteCache = temp;
                if (CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, new EventArgs());
                }
            }
            return _canExecuteCache;
        }

        public void Execute(object parameter)
        {
            _exeCuteAction(parameter);
        }
    }
}
