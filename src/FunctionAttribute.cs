/*
 * An ICommand whose action and optional can-execute predicate take a typed parameter; the object
 * parameter from the command source is cast directly to T0.
 */
namespace IxdaRex
{
	using System;
	using System.Windows;
	using System.Windows.Input;
	
	public class FunctionAttribute<T0> : ICommand
	{
		private readonly Action<T0> _execute;
		private readonly Func<T0, bool> _canExecute;
		
		public FunctionAttribute(Action<T0> execute)
		{
			this._execute = execute;
		}
		
		public FunctionAttribute(Action<T0> execute,
			Func<T0, bool> canExecute)
			: this(execute)
		{
			_canExecute = canExecute;
		}
		public bool CanExecute(object parameter)
		{
			var canExecute = _canExecute;
			// With no predicate the command is always enabled.
			return canExecute == null || canExecute((T0)parameter);
		}

		public event EventHandler CanExecuteChanged
		{
			// Bound controls re-check CanExecute whenever WPF's CommandManager raises
			// RequerySuggested.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
		
		
		public void Execute(object parameter)
		{
			_execute((T0)parameter);
		}
		
	}
} // namespace IxdaRex
