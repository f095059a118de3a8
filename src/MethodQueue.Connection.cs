using Seldevel.Controller;

namespace IxdaRex
{
    public partial class MethodQueue
    {
        /// <summary>
        /// The engine's own services as one connection, set by BuildSolution: the web interface's,
        /// and the main window's when the engine runs in the UI's process (BuiltIn).
        /// </summary>
        public static ServerConnection Connection { get; private set; }
    }
}
