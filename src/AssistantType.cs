/*
 * Serves resource bytes in three steps: EnableContext sees the request first and may set aud with
 * bytes in auc; otherwise the bytes come from ScreenResources under the trimmed name; RebuildMenu
 * then receives the result before it is returned.
 */
using System;
using System.IO;
using System.Reflection;

namespace IxdaRex
{
    public class AssistantType : ActivatorInvoker
    {
        public AssistantType()
        {
            var application = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
        }

        /// <summary>
        /// This loader does not offer raw domain extraction, so every call throws
        /// NotSupportedException.
        /// </summary>
        public override byte[] ExtractDomain(string resourceName)
        {
            throw new NotSupportedException();
        }

        public override byte[] SelectBuilder(string resourceName)
        {
            var e = new ToolboxEditor { fontList = resourceName, aud = false };

            EnableContext(e);

            var args = new DialogProvider { fontList = resourceName };

            if (!e.aud) {
                    args.aub = ScreenResources.Resources.GetBytes(TrimLeadingSlashes(resourceName), true);
            } else {
                    args.aub = e.auc;
            }

            RebuildMenu(args);

            return args.aub;
        }

        private string TrimLeadingSlashes(string resourceName)
        {
            var name = resourceName;

            // For example "/img\a.png" becomes "img\a.png"; separators inside the name are kept.
            resourceName = name.TrimStart('\\', '/');

            return resourceName;
        }
    }
}
