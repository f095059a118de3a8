/*
 * Reads files compiled into the entry assembly's WPF resource container (`.g.resources`).
 * `ResourceFiles` lists that container's keys once, sorts them and caches them.
 * `GetStreamFromResource` normalises a path, checks that it is listed, then opens it through
 * `Application.GetResourceStream`. `GetBytesFromResource` and `GetStringFromResource` wrap that
 * stream and dispose it; each can either throw or return null when the path is absent.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Resources;

namespace IxdaRex.WPF
{
    public static class EmbeddedHelper
    {
        private static string[] _resourceFiles;

        /// <summary>
        /// Built on first access and reused afterwards.
        /// </summary>
        private static string[] ResourceFiles
        {
            get
            {
                if (_resourceFiles != null)
                {
                    return _resourceFiles;
                }
                var assembly = Assembly.GetEntryAssembly();
                // The WPF resource container is named after the assembly plus `.g.resources`.
                var resourceName = assembly.GetName().Name + ".g.resources";
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    using (var reader = new ResourceReader(stream))
                    {
                        _resourceFiles = reader.Cast<System.Collections.DictionaryEntry>().Select(entry => (string) entry.Key).ToArray();
                        Array.Sort<string>(_resourceFiles);
                    }
                }
                return _resourceFiles;
            }
        }

        public static Stream GetStreamFromResource(string path, bool throwErrorIfNotFound = true)
        {
            // The path is lowercased, backslashes become slashes and outer slashes are trimmed, so
            // "\Images\Logo.png" becomes "images/logo.png" before the lookup.
            path = path.ToLowerInvariant().Replace('\\', '/').Trim('/');
            if (Array.IndexOf<string>(ResourceFiles, path) == -1)
            {
                // An unlisted path either throws or returns null, depending on the flag.
                if (throwErrorIfNotFound)
                {
                    throw new Exception($"Could not find resource from path {path}");
                }
                return null;
            }
            // The relative `Uri` resolves against the application's own resources.
            return Application.GetResourceStream(new Uri(path, UriKind.Relative)).Stream;
        }

        public static byte[] GetBytesFromResource(string path, bool throwErrorIfNotFound = true)
        {
            using (var stream = GetStreamFromResource(path, throwErrorIfNotFound))
            {
                // Null here means the resource is missing and the caller asked for null instead of
                // an exception.
                if (stream == null)
                {
                    if (throwErrorIfNotFound)
                    {
                        throw new FileNotFoundException("Resource does not exist: " + path);
                    }
                    return null;
                }
                // The buffer is sized from `stream.Length` and filled by a single `Read` call.
                var bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        public static string GetStringFromResource(string path, bool throwErrorIfNotFound = true)
        {
            using (var stream = GetStreamFromResource(path, throwErrorIfNotFound))
            {
                if (stream == null)
                {
                    if (throwErrorIfNotFound)
                    {
                        throw new Exception("Resource does not exist: " + path);
                    }
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
