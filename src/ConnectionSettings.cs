/*
 * Resolves layout and package files against a base location set by AddOptions, so AddOptions must
 * run before the other methods rely on BasePath. A path ending in .msagl selects single-file mode,
 * with BasePath set to that file's folder; any other path is treated as a directory. LoadPackage
 * and ClearOutline wrap the bytes they obtain in an ActionResolver and pass it through
 * UncheckGroup before returning. SearchSelection and BatchBuildDirectory convert between FILE:
 * references and absolute paths.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace IxdaRex
{
    public class ConnectionSettings : ComponentFactory
    {
        public bool IsDirectory;
        public string BasePath;

        public ConnectionSettings() { }

        public void AddOptions(string path)
        {
            // The extension test is case-sensitive, so a path ending in ".MSAGL" takes the
            // directory branch. When the .msagl file does not exist, BasePath keeps its previous
            // value.
            IsDirectory = false;
            if (Path.GetExtension(path) == ".msagl")
            {
                if (File.Exists(path))
                {
                    BasePath = Path.GetDirectoryName(path);
                }
            }
            else
            {
                IsDirectory = true;
                BasePath = path;
            }
        }

        /// <summary>
        /// Try to load a package in the directory where the layout file is located.
        /// </summary>
        public override byte[] LoadPackage(string packageName)
        {
            // try load package
            string packagePath = Path.Combine(BasePath, packageName + ".msagl");
            // A missing package yields an empty array rather than an exception.
            var content = new byte[0];
            if (File.Exists(packagePath))
            {
                content = File.ReadAllBytes(packagePath);
            }
            var result = new ActionResolver();
            result.keywordsList = packagePath;
            result.acz = content;
            // The method returns whatever acz holds after UncheckGroup has handled the result,
            // which need not be the bytes read above.
            UncheckGroup(result);
            return result.acz;
        }

        /// <inheritdoc />
        public override byte[] ClearOutline(string path)
        {
            var content = new byte[0];
            if (this.IsDirectory)
            {
                // Only directory mode resolves the path and checks that the file exists; the other
                // mode leaves loading to SplitClient.
                path = SearchSelection(path);
                if (File.Exists(path))
                {
                    content = File.ReadAllBytes(path);
                }
                else
                {
                    throw new Exception($"i-Viewer.Loading: The layout file '{path}' was not found");
                }
            }
            else
            {
                content = SplitClient(path);
            }
            var result = new ActionResolver();
            result.keywordsList = path;
            result.acz = content;
            UncheckGroup(result);
            return result.acz;
        }

        public string SearchSelection(string path)
        {
            // The prefix is matched without regard to case but cut from the original string, so
            // the rest keeps its case: "file:views\a.msagl" with BasePath "C:\data" becomes
            // "C:\data\views\a.msagl".
            if (path.ToUpper().StartsWith("FILE:"))
            {
                path = path.Substring("FILE:".Length);
            }
            // make path absolute
            if (!string.IsNullOrEmpty(BasePath))
            {
                path = Path.Combine(BasePath, path);
            }
            return path;
        }

        public void OrderIcon(string svg)
        {
            if (!this.IsDirectory) return;
            var tempFile =
                Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".svg");
            // Both href forms become xlink:href with BasePath prepended, so relative image
            // references point into the layout directory; no separator is inserted between
            // BasePath and the reference.
            svg = svg.Replace("<image xlink:href=\"", "<image xlink:href=\"" + BasePath);
            svg = svg.Replace("<image href=\"", "<image xlink:href=\"" + BasePath);
            File.WriteAllText(tempFile, svg);
            var process = System.Diagnostics.Process.Start(tempFile);
        }

        public string BatchBuildDirectory(string path)
        {
            // Upper-casing the whole path makes the returned value upper-case as well.
            path = path.ToUpper();
            if (!path.StartsWith("FILE:"))
            {
                var uri = new Uri(path, UriKind.Absolute);
                // The trailing backslash makes the base a directory URI: path
                // "C:\DATA\VIEWS\A.MSAGL" with BasePath "C:\DATA" gives "FILE:VIEWS/A.MSAGL", with
                // forward slashes from the URI form.
                var baseUri = new Uri(BasePath + "\\", UriKind.Absolute);
                string relative = baseUri.MakeRelativeUri(uri).ToString();
                return "FILE:" + relative;
            }
            return path;
        }
    }
}
