using System;
using System.Linq;

namespace IxdaRex {
    public class BookmarkInfo: ComponentFactory {

        public BookmarkInfo() {
        }

        /// <summary>
        /// Returns the raw bytes of the given file, read from the resources unless the storage already supplied them.
        /// </summary>
        /// <param name="keywordsList">Name of the file</param>
        /// <returns>The raw file bytes.</returns>
        public override byte[] ClearOutline(string keywordsList) {
            TextFileToken storage = new TextFileToken();
            storage.keywordsList = keywordsList;
            storage.adb = false;
            UpdateMemory(storage);

            ActionResolver resolver = new ActionResolver();
            resolver.keywordsList = keywordsList;

            // The resources are read only when the storage left adb false after UpdateMemory;
            // otherwise its ada bytes are returned as they are.
            resolver.acz = !storage.adb
                ? ScreenResources.Resources.GetBytes(CleanFile(keywordsList), true)
                : storage.ada;

            // UncheckGroup sees the final bytes and may change acz before it is returned.
            UncheckGroup(resolver);
            return resolver.acz;
        }

        /// <summary>
        /// Packages are read from the same resources as single files.
        /// </summary>
        public override byte[] LoadPackage(string packageName) {
            return ScreenResources.Resources.GetBytes(CleanFile(packageName), true);
        }


        /// <summary>
        /// Removes leading back and forward slashes from the file name.
        /// </summary>
        /// <param name="keywordsList">The file name</param>
        /// <returns>The file name without leading slashes</returns>
        private string CleanFile(string keywordsList) {
            // Resource names carry no leading separator, so "\\a.wav" and "/a.wav" both resolve to
            // "a.wav".
            char[] separators = DiskCollection.ReduceMethod(2);
            separators[0] = '\\';
            separators[1] = '/';
            keywordsList = keywordsList.TrimStart(separators);
            return keywordsList;
        }
    }
}
