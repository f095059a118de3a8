/*
 * Wraps a delegate as a WPF command: Execute casts the parameter to T0 and passes it to the
 * action, and CanExecuteChanged subscribers are forwarded to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace IxdaRex
{
    public class ContextHelper<T0> : ICommand
    {
        private readonly Action<T0> fontSet;
        private readonly Func<T0, bool> previousVersion;

        public ContextHelper(Action<T0> fontSet)
        {
            this.fontSet = fontSet;
        }
        public ContextHelper(Action<T0> fontSet, Func<T0, bool> previousVersion)
            : this(fontSet)
        {
            this.previousVersion = previousVersion;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate, the null-conditional gives null and the command reports true, so
            // it is always executable.
            return previousVersion?.Invoke((T0) parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            fontSet((T0)parameter);
        }


        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
