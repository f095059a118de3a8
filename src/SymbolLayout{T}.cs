/*
 * Adapts a typed action and an optional predicate to WPF's ICommand. With no predicate the command
 * is always executable. CanExecuteChanged rides on CommandManager.RequerySuggested, so WPF
 * re-queries it on its own.
 */
using System;
using System.Windows.Input;

namespace IxdaRex
{
    public class SymbolLayout<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public SymbolLayout(Action<T> execute)
        {
            this.execute = execute;
        }

        public SymbolLayout(Action<T> execute, Func<T, bool> canExecute) : this(execute)
        {
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            if (canExecute == null)
                return true;
            // A parameter not of type T throws InvalidCastException, and null throws
            // NullReferenceException when T is a non-nullable value type.
            return canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
