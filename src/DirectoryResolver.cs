/*
 * A TemplateLayout built with the graph column header resource that intercepts the Back command
 * before the base handler sees it.
 */
using System;
using IxdaRex.Properties;
using Seldevel.Controller;

namespace IxdaRex
{
    public class DirectoryResolver : TemplateLayout
    {
        public DirectoryResolver(ServerConnection connection) : base(connection, Resources.GraphColumnHeader)
        {
        }

        protected override void ClearTextFile(String command)
        {
            // Back is matched case-insensitively; it calls AddNode and ExitSolution and returns,
            // so only other commands reach the base handler.
            if (String.Equals(command, Resources.Back, StringComparison.InvariantCultureIgnoreCase))
            {
                AddNode(this);
                ExitSolution();
                return;
            }

            base.ClearTextFile(command);
        }
    }
}
