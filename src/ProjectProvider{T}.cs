/*
 * Wraps a typed action as a WPF command, casting the untyped parameter to T before calling it or
 * the optional predicate.
 */
using System;
using System.Windows.Input;

namespace IxdaRex {

    public class ProjectProvider<T> : ICommand {

        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public ProjectProvider(Action<T> activeWrapper) {
            this.execute = activeWrapper;
        }

        public ProjectProvider(Action<T> activeWrapper, Func<T, bool> activeUrl)
            : this(activeWrapper) {
            this.canExecute = activeUrl;
        }

        public bool CanExecute(object parameter) {
            Func<T, bool> predicate = canExecute;
            // With no predicate, the command is always executable; a parameter of another type
            // fails the cast.
            return predicate == null ? true : predicate((T)parameter);
        }

        public void Execute(object parameter) {
            execute((T)parameter);
        }

        /// <summary>
        /// Handlers go to CommandManager's global requery event, so this class never raises it.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add {
                CommandManager.RequerySuggested += value;
            }
            remove {
                CommandManager.RequerySuggested -= value;
            }
        }

    }

}
