using System;
using System.Windows;
using Newtonsoft.Json;
using Seldevel.Controller;

namespace IxdaRex
{
    public partial class FunctionInfo : StreamSet
    {
        public FunctionInfo(ServerConnection connection) : base(connection, "FunctionInfo.htm")
        {
        }

        /// <summary>
        /// Only the clipboard action is handled here, compared without regard to case; anything
        /// else falls to the base page handling.
        /// </summary>
        protected override void ReduceMethod(string action)
        {
            if (String.Equals(action, "Copy to clipboard", StringComparison.InvariantCultureIgnoreCase))
            {
                ReducePlugin(this);
                AddOptions();
            }
            else
                base.ReduceMethod(action);
        }
    }
}
