using System;
using System.Windows.Input;

/// <summary>
///   A command whose sole purpose is to 
///   relay its functionality to other
///   objects by invoking delegates. The
///   default return value for the CanExecute
///   method is 'true'.
/// </summary>
namespace IxdaRex
{
	public class QueueDesigner<T0>
		: ICommand
	{
		private readonly Action<T0> _execute = null;
		private readonly Func<T0, bool> _canExecute = null;

		/// <summary>
		/// Creates a new command that can always execute.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		public QueueDesigner(Action<T0> execute)
		{
			this._execute = execute;
		}

		/// <summary>
		/// Creates a new command.
		/// </summary>
		/// <param name="execute">The execution logic.</param>
		/// <param name="canExecute">The execution status logic.</param>
		public QueueDesigner(Action<T0> execute, Func<T0, bool> canExecute) : this(execute)
		{
			this._canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return this._canExecute == null || this._canExecute((T0)parameter);
		}

		public void Execute(object parameter)
		{
			this._execute((T0)parameter);
		}

		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}
	}
}
