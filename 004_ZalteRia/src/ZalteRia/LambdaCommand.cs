/*
 * Wraps delegates as a WPF ICommand. Execute and CanExecute forward to the stored delegates, and
 * listeners learn of a changed CanExecute only when InvalidateCanExecute is called.
 */
using System;
using System.Windows.Input;

namespace ZalteRia
{
    public sealed class LambdaCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        /// <summary>
        /// Adapts parameterless delegates by ignoring the command parameter; a null execute is
        /// passed on as null, so the other constructor throws.
        /// </summary>
        public LambdaCommand(Action execute, Func<bool> canExecute = null)
            : this(execute == null ? null : new Action<object>(o => execute()),
            canExecute == null ? null : new Func<object, bool>(o => canExecute()))
        {            
        }

        public LambdaCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute ?? (o => true);
        }

        public void InvalidateCanExecute()
        {
            // Copying to a local keeps the null check and the call on the same delegate.
            var handler = CanExecuteChanged;

            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
