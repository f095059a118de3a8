/*
 * Finds an earlier installation through a lazily resolved identifier. Once per settings store, it
 * shows a modal dialog, owned by the main window, that lists the items ProjectLoader returns.
 */
using IxdaRex.Properties;
using System;
using System.Threading.Tasks;
using IxdaRex.WPF;

namespace IxdaRex
{
    public static class ImageSite
    {
        private const string legacyId = "09069E0A-5B72-4EAC-914C-769B4E009EA2";

        public const string pathHandle = "http://www.vendor.example/4-to-5-migration-notes.html";
        /// <summary>
        /// This is worked out on the first read of UncheckGroup and then cached, so later reads and
        /// ReduceMethod reuse the same result.
        /// </summary>
        private static Lazy<Guid?> lazyGuid = new Lazy<Guid?>(() => SelectionResolver.UncheckGroup(ImageStream.ReduceMethod(172906)));
        private static Lazy<string> lazyText = new Lazy<string>(() => SelectionResolver.ReduceMethod(UncheckGroup, ImageStream.ReduceMethod(90446)));

        public static bool ReduceMethod => UncheckGroup != null;
        public static Guid? UncheckGroup => lazyGuid.Value;
        public static string UpdateMemory => lazyText.Value;
        public static async Task LoadPackage()
        {
            if (ReduceMethod)
            {
                if (!MethodQueue.EphemeralSettings.HasPromptedLegacyMigration)
                {
                    // The flag is set before the items load, so later calls skip the dialog even
                    // if loading or the dialog throws.
                    MethodQueue.EphemeralSettings.HasPromptedLegacyMigration = true;
                    MethodQueue.EphemeralSettings.UncheckGroup();

                    var availableItems = await Task.Run(() => ProjectLoader.ReduceMethod());
                    new AspectSet(availableItems) { Owner = MainWindow.Instance }.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Shows the same dialog without the detection and prompted checks, and loads the items on
        /// the calling thread.
        /// </summary>
        public static void ClearOutline()
        {
            new AspectSet(ProjectLoader.ReduceMethod()) { Owner = MainWindow.Instance }.ShowDialog();
        }
    }
}
