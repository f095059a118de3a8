/*
 * Loads resource bytes by name from files. It first checks an override folder, which is used only
 * when LineInvoker.BackdoorEnabled is set and a configured folder path is non-empty. If that finds
 * nothing, it reads from a fixed subfolder next to the entry assembly. File names are the resource
 * name joined with a looked-up suffix. GetResourceBytes passes the name on to ClearBookmark
 * instead of calling IncreaseTextFile.
 */
using System.Net.Sockets;
using LiteHtmlSharp.Wpf;
using System.Windows.Threading;
using System.IO;
using System.Reflection;

namespace IxdaRex
{
    public class ToolboxTree : DatabaseStack, IResourceLoader {
        public ToolboxTree() {
        }

        public override byte[] IncreaseTextFile(string resourceName)
        {
            // A null result means there was no override, so the method falls through to the
            // bundled file.
            byte[] bytes = LoadFromOverrideFolder(resourceName);
            if (bytes != null)
            {
                return bytes;
            }

            // File.ReadAllBytes throws if the file or folder is missing; no null is returned on
            // this path.
            return File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                StoreTree.ClearTextFile(98112), StoreTree.ClearTextFile(98131), StoreStack.ClearTextFile(resourceName, StoreTree.ClearTextFile(98158))));
        }

        private byte[] LoadFromOverrideFolder(string resourceName)
        {
            if (LineInvoker.BackdoorEnabled)
            {
                // The setting is read and passed through TextFileAttribute.ClearTextFile here, and
                // read again in the same way for the path below.
                if (!string.IsNullOrEmpty(TextFileAttribute.ClearTextFile(LineInvoker.ClearTextFile[StoreTree.ClearTextFile(98173)])))
                {
                    var path = Path.Combine(TextFileAttribute.ClearTextFile(LineInvoker.ClearTextFile[StoreTree.ClearTextFile(98173)]), StoreStack.ClearTextFile(resourceName, StoreTree.ClearTextFile(98158)));
                    if (File.Exists(path))
                    {
                        return File.ReadAllBytes(path);
                    }
                }
            }
            // Null tells IncreaseTextFile to use the default location. This covers the flag being
            // off, an empty setting, and a missing file.
            return null;
        }

        public byte[] GetResourceBytes(string resource) {
            byte[] bytes = ClearBookmark(resource);
            return bytes;
        }
    }
}
