using System;
using System.Windows.Input;

namespace IxdaRex
{
    /// <summary>
    /// An <see cref="ICommand"/> whose delegates take in a typed parameter.
    /// </summary>
    public class ConfigToken<T> : ICommand
    {
        /// <summary>
        /// Only the execute handler is required; the can-execute handler stays null when the
        /// single-argument constructor is used.
        /// </summary>
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        /// <summary>
        /// Creates a new command with the given execute handler.
        /// </summary>
        public ConfigToken(Action<T> queryPosition)
        {
            execute = queryPosition;
        }

        /// <summary>
        /// Creates a new command with the given execute and can-execute handlers.
        /// </summary>
        public ConfigToken(Action<T> queryPosition, Func<T, bool> currentAddress)
            : this(queryPosition)
        {
            canExecute = currentAddress;
        }

        /// <summary>
        /// Determines whether the command can run with the given parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            var handler = canExecute;
            // A missing can-execute handler means the command is always enabled. The cast throws
            // if the parameter is not a T, and a null parameter throws for a non-nullable value
            // type T.
            return handler == null ? true : handler((T) parameter);
        }

        /// <summary>
        /// Raised when the command manager requeries the command state.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // State changes come from WPF's global requery rather than from this command, so
            // handlers are forwarded to CommandManager.RequerySuggested. That static event holds
            // its handlers weakly, so subscribers must keep their own reference to the delegate.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Runs the command with the given parameter.
        /// </summary>
        public void Execute(object parameter) => execute((T) parameter);
    }
}
