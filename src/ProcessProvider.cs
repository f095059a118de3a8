using System;

namespace IxdaRex
{
    /// <summary>
    /// The script engine wrapper (its state and set-up are in ResourceAttribute.cs): running code.
    /// </summary>
    public partial class ProcessProvider
    {
        // The wrapper every engine is handed must be named before the first engine is built; the
        // program names it after itself.
        static ProcessProvider()
        {
            currentWrapper = typeof(ProcessProvider).Assembly.GetName().Name;
        }

        /// <summary>
        /// Runs the code on the current engine. A failure is thrown on with the engine name, the
        /// line and the line's text added to its Data.
        /// </summary>
        public ProcessProvider HidePage(string code)
        {
            try
            {
                JintEngine.Execute(code, mx);
            }
            catch (Exception exception) when (HandleError(exception, EngineName))
            {
                throw;
            }
            return this;
        }
    }
}
