/*
 * An ICommand whose CanExecute and Execute ignore their parameter and just invoke the assigned
 * delegates, so both delegates must be set before the command is used.
 */
using System;
using System.Windows.Input;
namespace IxdaRex
{
    internal class ProjectStack : ICommand
    {
        public Func<bool> CanExecuteDelegate { get; set; }

        public Action ExecuteDelegate { get; set; }
        
        public event EventHandler CanExecuteChanged;
        
        public bool CanExecute(object parameter)
        {
            return CanExecuteDelegate();
        }
        
        public void Execute(object parameter)
        {
            ExecuteDelegate();
        }
    }
}
