using System;
using System.IO;
using System.Reflection;

namespace IxdaRex
{
    /// <summary>
    /// Provide for resource files (eg. images)
    /// </summary>
    public class NodeSerializer : FormDictionary
    {
        /// <summary>
        /// The directory computed here is never stored or used, so construction has no effect
        /// beyond the base constructor.
        /// </summary>
        public NodeSerializer() : base()
        {
            string path = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
        }

        /// <summary>
        /// Any call to this override throws NotImplementedException, so callers must go through
        /// DeleteAddin instead.
        /// </summary>
        public override byte[] SelectVector(string wrapperCount)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the bytes stored under the given virtual path after passing a descriptor and a
        /// loader through the base class hooks.
        /// </summary>
        public override byte[] DeleteAddin(string wrapperCount)
        {
            ActivityDesigner cd = new ActivityDesigner();
            cd.wrapperCount = wrapperCount;
            // adb is set to false before RegisterIcon, which may change it; only if it becomes
            // true is ada used instead of the embedded resource.
            cd.adb = false;
            RegisterIcon(cd);

            LineLoader rl = new LineLoader();
            rl.wrapperCount = wrapperCount; //operations need to reference using the virtual resource filename
            // The lookup key has its leading slashes stripped, but rl keeps the path exactly as
            // given.
            rl.acz = cd.adb ? cd.ada : global::ScreenResources.Resources.GetBytes(ShowResource(wrapperCount), true);
            LoadConnection(rl);
            return rl.acz;
        }

        private string ShowResource(string wrapperCount)
        {
            string res = wrapperCount;
            // Strips every leading backslash or forward slash, so "/img/a.png" and "\\img/a.png"
            // both become "img/a.png"; other characters are left as they are.
            wrapperCount = res.TrimStart(new[] { '\\', '/' });
            return wrapperCount;
        }
    }
}
