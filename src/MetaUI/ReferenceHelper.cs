/*
 * Reads a trait tree from UTF-8 JSON, given as text or as a stream, with Json.NET, and walks a
 * tree's traits depth-first from the root.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using debug = System.Diagnostics.Debug;

namespace MetaUI
{
    public static class ReferenceHelper
    {
        /// <summary>
        /// The whole stream is read, and the reader disposes it afterwards.
        /// </summary>
        public static TraitTree LoadTree(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string content = reader.ReadToEnd();

                return LoadTree(content);
            }
        }

        public static TraitTree LoadTree(string content) => JsonConvert.DeserializeObject<TraitTree>(content);

        public static void MergeReferences(TraitTree tree)
        {
            MergeBranch(tree, tree.Root);
        }

        static void MergeBranch(TraitTree tree, Trait meta)
        {
            // Null nodes and leaves end the recursion.
            if(meta?.Children == null)
            {
                return;
            }
            foreach (var child in meta.Children)
            {
                MergeBranch(tree, child);
            }
        }
    }
}
