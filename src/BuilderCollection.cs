/*
 * Generic WPF ICommand that runs an Action<T0>, optionally gated by a Func<T0, bool>; both
 * delegates receive the command parameter cast to T0.
 */
using System;
using System.Windows.Input;

namespace IxdaRex
{
    public class BuilderCollection<T0> : ICommand
    {
        private readonly Action<T0> execute;
        private readonly Func<T0, bool> canExecute;

        public BuilderCollection(Action<T0> execute)
        {
            this.execute = execute;
        }

        public BuilderCollection(Action<T0> execute, Func<T0, bool> canExecute) : this(execute)
        {
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always executable; a parameter that cannot be cast
            // to T0, such as null for a value type, throws.
            return canExecute?.Invoke((T0) parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            execute((T0) parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // No event is raised here; handlers join CommandManager.RequerySuggested, so WPF
            // decides when CanExecute is queried again.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
