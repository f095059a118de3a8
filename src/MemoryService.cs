/*
 * Views an object as the WPF MenuItem, not the project's own MenuItem class, giving null for other
 * types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class MemoryService
    {
        internal static System.Windows.Controls.MenuItem ReduceMethod (object keywordsList)
        {
            return keywordsList as System.Windows.Controls.MenuItem;
        }
    }
}
