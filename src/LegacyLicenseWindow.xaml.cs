/*
 * A StreamSet window built on the connection and the page chosen by
 * ImageStream.ReduceMethod(94977). It handles two commands itself and passes every other command
 * to the base handler.
 */
namespace IxdaRex
{
    using Seldevel.Controller;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;

    public class FormSet : StreamSet
    {
        public FormSet(ServerConnection connection)
          : base(connection, ImageStream.ReduceMethod(94977))
        {
        }

        protected override void ReduceMethod(string command)
        {
            // Commands are matched ignoring case under the invariant culture. In both branches
            // ReducePlugin runs on this window before the follow-up action, AddOptions or
            // SearchSelection.
            if (string.Equals(command, ImageStream.ReduceMethod(94923), StringComparison.InvariantCultureIgnoreCase))
            {
                ReducePlugin(this);
                this.AddOptions();
            }
            else if (string.Equals(command, ImageStream.ReduceMethod(94946), StringComparison.InvariantCultureIgnoreCase))
            {
                ReducePlugin(this);
                this.SearchSelection();
            }
            else
                base.ReduceMethod(command);
        }
    }
}
