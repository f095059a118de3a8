/*
 * Wraps delegates as a WPF ICommand: Execute casts the parameter to T and passes it to the action,
 * and CanExecute asks the optional predicate, answering true when there is none.
 */
using System;
using System.Windows.Input;

namespace IxdaRex
{
    public class DockingPane<T> : ICommand
    {
        public DockingPane(Action<T> activeHandler)
        {
            this.activeHandler = activeHandler;
        }

        public DockingPane(Action<T> activeHandler, Func<T, bool> namesToken)
            : this(activeHandler)
        {
            this.canExecuteHandler = namesToken;
        }

        public bool CanExecute(object parameter)
        {
            if (this.canExecuteHandler == null)
            {
                return true;
            }

            // The cast throws if the parameter isn't a T, and Execute's cast does the same.
            return this.canExecuteHandler((T)parameter);
        }

        public void Execute(object parameter)
        {
            this.activeHandler((T)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // CommandManager raises RequerySuggested on input changes, so bound controls recheck
            // CanExecute without manual notification.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        private readonly Action<T> activeHandler;
        private readonly Func<T, bool> canExecuteHandler;
    }
}
