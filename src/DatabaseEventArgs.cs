using System;
using System.Windows.Input;

namespace IxdaRex
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other objects by invoking delegates.
    /// </summary>
    public class DatabaseEventArgs<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _isCanExecute;

        /// <summary>
        /// No null check. A null execute only fails when Execute is called.
        /// </summary>
        public DatabaseEventArgs(Action<T> execute)
        {
            _execute = execute;
        }

        public DatabaseEventArgs(Action<T> execute, Func<T, bool> isCanExecute)
            : this(execute)
        {
            _isCanExecute = isCanExecute;
        }

        // Summary:
        //     Raised when the command manager suggests that the command state be requeried.
        public event EventHandler CanExecuteChanged
        {
            // Hooks the global RequerySuggested, so CanExecute is re-polled on WPF input and focus
            // changes. Raising it manually requires CommandManager.InvalidateRequerySuggested.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        // Summary:
        //     Defines the method that determines whether the command can execute in its
        //     current state.
        //
        // Parameters:
        //   parameter:
        //     Data used by the command. If the command does not require data to be passed,
        //     this object can be set to null.
        //
        // Returns:
        //     true if this command can be executed; otherwise, false.
        public bool CanExecute(object parameter)
        {
            // The cast throws for a parameter not convertible to T. A null parameter with a
            // value-type T also throws.
            return _isCanExecute == null ? true : _isCanExecute((T)parameter);
        }

        //
        // Summary:
        //     Defines the method to be called when the command is invoked.
        //
        // Parameters:
        //   parameter:
        //     Data used by the command. If the command does not require data to be passed,
        //     this object can be set to null.
        public void Execute(object parameter)
        {
            // Same cast rule as CanExecute applies to the parameter.
            _execute((T)parameter);
        }
    }
}
