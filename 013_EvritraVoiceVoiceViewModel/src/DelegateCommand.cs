using System;
using System.Windows.Input;

namespace Evritra.Voice.VoiceViewModel
{
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// The cache starts as false. The first CanExecute call that returns true therefore raises
        /// CanExecuteChanged.
        /// </summary>
        public Func<object, bool> _canExecute;
        Action<object> _exeCuteAction;
        bool _canExecuteCache;
        bool _raisingCanExecuteChanged;

        public DelegateCommand(Action<object> exeCuteAction,
           Func<object, bool> canExecute)
        {
            _canExecute = canExecute;
            _exeCuteAction = exeCuteAction;
        }

        public DelegateCommand(Action<object> exeCuteAction) : this(exeCuteAction, (object p) => true)
        {
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises CanExecuteChanged from inside the query whenever the result differs from the last
        /// one. A listener that queries again while the event is being raised does not raise it
        /// again.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // Throws if the command was built with a null predicate.
            bool temp = _canExecute(parameter);

            if (_canExecuteCache != temp)
            {
                _canExecuteCache = temp;
                if (CanExecuteChanged != null && !_raisingCanExecuteChanged)
                {
                    _raisingCanExecuteChanged = true;
                    try
                    {
                        CanExecuteChanged(this, new EventArgs());
                    }
                    finally
                    {
                        _raisingCanExecuteChanged = false;
                    }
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
