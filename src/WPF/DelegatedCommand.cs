using System;

namespace IxdaRex.WPF
{
    public class DelegatedCommand : System.Windows.Input.ICommand
    {
        /// <summary>
        /// Never raised here, so WPF reevaluates CanExecute only on its own requery.
        /// </summary>
        public event EventHandler CanExecuteChanged;
        public Func<bool> CanExecuteDelegate { get; set; }
        public bool CanExecute(object parameter)
        {
            // With no delegate set the command is always enabled.
            if (CanExecuteDelegate != null)
                return CanExecuteDelegate();
            return true;
        }
        public Action ExecuteDelegate { get; set; }
        public void Execute(object parameter)
        {
            // Throws if ExecuteDelegate was never set; the parameter is ignored.
            ExecuteDelegate();
        }
    }
}
