/*
 * Gets a file's bytes for ComponentFactory in two hook stages: UpdateMemory may supply them, disk
 * is the fallback, and UncheckGroup may replace them before they are returned.
 */
using System.IO;
using IxdaRex.ShareProviders;

namespace IxdaRex
{
    public class OutlineTree : ComponentFactory
    {
        public OutlineTree() { }

        public override byte[] ClearOutline(string fileName)
        {
            TextFileToken eventArgs = new TextFileToken();
            eventArgs.keywordsList = fileName;
            // adb starts false, so the bytes come from disk unless UpdateMemory sets it and fills
            // ada.
            eventArgs.adb = false;

            UpdateMemory(eventArgs);

            // The path is relative to the working directory, and a missing file throws.
            byte[] image = !eventArgs.adb ? File.ReadAllBytes(Path.Combine("Actions", fileName)) : eventArgs.ada;

            ActionResolver shareEventArgs = new ActionResolver();
            shareEventArgs.keywordsList = fileName;
            shareEventArgs.acz = image;
            UncheckGroup(shareEventArgs);

            // The result is acz as UncheckGroup left it, not necessarily the bytes that were read.
            return shareEventArgs.acz;
        }
    }
}
