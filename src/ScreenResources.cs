using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// The files the HTML screens load (pages, templates, style sheets), embedded in the program, and
/// the folders the screens open.
/// </summary>
public static class ScreenResources
{
    public static readonly ResourceStore Resources = new ResourceStore(typeof(ScreenResources).Assembly);

    public static class Style
    {
        public const string Mastercss = "MasterCss";
    }

    public static class Directories
    {
        /// <summary>
        /// The sound files of the play-sound alert action.
        /// </summary>
        public static string SABLogs => Path.Combine(IxdaRex.OptionsInfo.UpdateMemory(IxdaRex.OptionsInfo.DiskEditor.userData), nameof(SABLogs));
    }

    /// <summary>
    /// Finds an embedded file by its path ("a/b.css" or "a.b.css"), which may leave out the
    /// leading part of the manifest name (the root namespace and folders); null when none
    /// matches.
    /// </summary>
    public class ResourceStore
    {
        private readonly System.Reflection.Assembly assembly;

        public ResourceStore(System.Reflection.Assembly assembly)
        {
            this.assembly = assembly;
        }

        public byte[] GetBytes(string name, bool ignoreCase)
        {
            string entry = FindEntry(name, ignoreCase);
            if (entry == null)
                return null;
            using (var stream = assembly.GetManifestResourceStream(entry))
            using (var buffer = new System.IO.MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        public string GetString(string name, bool ignoreCase)
        {
            byte[] bytes = GetBytes(name, ignoreCase);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// The entries under a folder, by the names GetBytes and GetString take.
        /// </summary>
        public IEnumerable<string> GetResourceEntries(string folder)
        {
            string part = "." + Normalize(folder) + ".";
            return assembly.GetManifestResourceNames()
                .Where(entry => ("." + entry).IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }

        private string FindEntry(string name, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            string wanted = Normalize(name);
            string[] entries = assembly.GetManifestResourceNames();
            return entries.FirstOrDefault(entry => string.Equals(entry, wanted, comparison))
                ?? entries.FirstOrDefault(entry => entry.EndsWith("." + wanted, comparison));
        }

        private static string Normalize(string name) => name.TrimStart('/', '\\').Replace('/', '.').Replace('\\', '.');
    }
}
