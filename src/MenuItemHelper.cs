/*
 * Watches a directory tree (the constructor's second argument, subdirectories included) and on
 * each change reloads a package through PageQueue.LoadPackage, wraps it in a new SymbolOptions and
 * passes it to ReduceMethod subscribers.
 */
using System;
using System.IO;

namespace IxdaRex
{
    public class MenuItemHelper
    {
        private string cacheFile;
        private string supportedExtensions;
        private System.IO.FileSystemWatcher fileSystemWatcher;
        public event Action<SymbolOptions> ReduceMethod;

        public MenuItemHelper(string supportedExtensions, string cacheFile)
        {
            this.supportedExtensions = cacheFile;
            this.cacheFile = supportedExtensions;
            // FileSystemWatcher throws here if the path is null, empty or not an existing
            // directory.
            this.fileSystemWatcher = new System.IO.FileSystemWatcher(cacheFile);
            this.fileSystemWatcher.Path = cacheFile;
            this.fileSystemWatcher.EnableRaisingEvents = true;
            this.fileSystemWatcher.IncludeSubdirectories = true;
            this.fileSystemWatcher.Changed += new FileSystemEventHandler(this.OnChanged);
        }

        public SymbolOptions UncheckGroup()
        {
            byte[] data = PageQueue.LoadPackage(supportedExtensions, true);
            return new SymbolOptions(cacheFile, data, false);
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            // With no subscribers, the null-conditional call skips its argument, so nothing is
            // loaded.
            ReduceMethod?.Invoke(UncheckGroup());
        }
    }
}
