// Stand-in for SeldevelLib (the maker's library, not served by any registry): the file-manager call
// the migration's result window makes to show its report file.
using System;
using System.Diagnostics;
using System.IO;

namespace SeldevelLib.Windows
{
    public static class OpenFileExplorer
    {
        /// <summary>
        /// Shows a file in the system's file manager (Explorer with the file selected on Windows,
        /// else the folder that holds it).
        /// </summary>
        public static void Open(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start("explorer.exe", "/select,\"" + path + "\"");
            else
                Process.Start("xdg-open", Directory.Exists(path) ? path : Path.GetDirectoryName(path));
        }
    }
}
