/*
 * A parameterless command that runs a stored action.
 */
using System;
using System.Windows.Input;

namespace IxdaRex
{
	public class WindowInvoker : ICommand
	{
		private readonly Action _execute;
		private readonly Func<bool> _canExecute;

		public WindowInvoker(Action execute)
		{
			this._execute = execute;
		}

		public WindowInvoker(Action execute, Func<bool> canExecute) : this(execute)
		{
			this._canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			// With no predicate, the command always reports that it can execute.
			return this._canExecute == null || this._canExecute();
		}

		public void Execute(object parameter)
		{
			this._execute();
		}

		/// <summary>
		/// Requery events come from CommandManager, so CanExecute is re-evaluated whenever WPF
		/// suggests a requery, not on demand.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}
	}
}
