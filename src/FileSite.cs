using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class FileSite
    {
        /// <summary>
        /// Throws for other panel types.
        /// </summary>
        internal static Canvas ClearTextFile(object currentWrapper) => (Canvas)currentWrapper;
    }
}
