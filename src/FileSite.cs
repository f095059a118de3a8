using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class FileSite
    {
        /// <summary>
        /// Throws for other panel types.
        /// </summary>
        internal static Canvas ClearTextFile(object currentWrapper) => (Canvas)currentWrapper;

        /// <summary>
        /// A null command, which XmlFileInfo.Dispose leaves in place of the one it disposed.
        /// </summary>
        internal static Microsoft.Data.Sqlite.SqliteCommand nameID;
    }
}
