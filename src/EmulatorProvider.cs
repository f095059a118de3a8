/*
 * Finds, opens and archives the session database file. Open resolves the path through
 * GetDatabasePath. If no file is there, it moves a file with a second name into place, or else
 * flags that a new store must be created. It then passes the path and flag to
 * ActivityTree.SaveAssembly and keeps the result as StorageManager. Archive renames the current
 * file to a timestamped extension and polls until the old path is gone.
 */
using System;
using System.IO;
using System.Threading;

namespace IxdaRex
{
    public class EmulatorProvider
    {
        private const string SessionDatabaseFileName = "sessions.db";
        public const string SessionDataFileName = "sessions.ppdata";

        private ProjectQueue storageManager;

        public EmulatorProvider()
        {
        }

        public ProjectQueue StorageManager
        {
            get => this.storageManager;
            private set => this.storageManager = value;
        }

        /// <summary>
        /// The folder comes from MenuItemLoader.CleanIcon with the given options; the defaults
        /// match the path Open and Archive use.
        /// </summary>
        public static string GetDatabasePath(MenuItemLoader.ProcessOptions options = MenuItemLoader.ProcessOptions.wrapperCount, bool alternate = false)
        {
            string folder = MenuItemLoader.CleanIcon(options, alternate);

            return Path.Combine(folder, MemoryTree.SplitSymbol(10404));
        }

        public void Open()
        {
            bool createNew = false;

            string databasePath = EmulatorProvider.GetDatabasePath();
            if (!File.Exists(databasePath))
            {
                string previousPath = Path.Combine(MenuItemLoader.CleanIcon(MenuItemLoader.ProcessOptions.wrapperCount, false), MemoryTree.SplitSymbol(10435));
                if (File.Exists(previousPath))
                {
                    // Moving rather than copying leaves only one file, and createNew stays false
                    // so the moved file is opened.
                    File.Move(previousPath, databasePath);
                }
                else
                {
                    createNew = true;
                }
            }

            // createNew is true only when neither the database path nor the second file existed.
            StorageManager = ActivityTree.SaveAssembly(databasePath, createNew, IconSet.wrapperCount);
        }

        public void Archive()
        {
            string databasePath = EmulatorProvider.GetDatabasePath();

            // The extension is built from a fixed part and the current local time in a fixed
            // format, so archives from different times get different names; File.Move throws if
            // that target already exists.
            string backupPath = Path.ChangeExtension(databasePath, MenuInvoker.SplitSymbol(
                MemoryTree.SplitSymbol(10458), DateTime.Now.ToString(MemoryTree.SplitSymbol(10475))));
            File.Move(databasePath, backupPath);

            File.Delete(databasePath);

            // Wait until file is fully deleted so that we can create a new one during the next session
            while (File.Exists(databasePath))
                Thread.Sleep(100);
        }
    }
}
