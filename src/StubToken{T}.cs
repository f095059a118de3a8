/*
 * Adapts a typed action and an optional predicate to the WPF ICommand interface, casting the
 * untyped parameter to T on each call.
 */
using System;
using System.Windows.Input;

namespace IxdaRex
{
    public class StubToken<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public StubToken(Action<T> execute)
        {
            this.execute = execute;
        }

        public StubToken(Action<T> execute, Func<T, bool> canExecute)
            : this(execute)
        {
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command counts as executable; a parameter that cannot be cast
            // to T throws.
            return canExecute?.Invoke((T)parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF queries CanExecute
        /// again on its own global signal.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add {
                CommandManager.RequerySuggested += value;
            }

            remove {
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
