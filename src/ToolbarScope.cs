/*
 * UTF-8 encoding whose string GetBytes overload replaces one StoreTree string with another before
 * encoding.
 */
using System.Text;

namespace IxdaRex
{
    internal class ToolbarScope : UTF8Encoding
    {
        public override byte[] GetBytes(string s)
        {
            s = s.Replace(StoreTree.ClearTextFile(15473), StoreTree.ClearTextFile(14896));

            return base.GetBytes(s);
        }
    }
}
