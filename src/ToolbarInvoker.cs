/*
 * Passes a fixed out-of-date message to EditorLoader; the Preprocess override only calls the base
 * version.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal class ToolbarInvoker : EditorLoader
    {
        public ToolbarInvoker(ServerConnection serverConnection)
            : base(serverConnection, "This information is now out of date")
        {
        }

        protected override void Preprocess(string strConnect)
        {
            base.Preprocess(strConnect);
        }
    }
}
