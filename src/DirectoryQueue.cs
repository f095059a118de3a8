/*
 * A UTF-8 encoding whose GetBytes(string) swaps one looked-up substring for another before
 * encoding; PageQueue uses it for zip entry names.
 */
using System;
using System.Text;

namespace IxdaRex
{
    class DirectoryQueue : UTF8Encoding
    {
        public DirectoryQueue()
            : base()
        {
        }
        public override byte[] GetBytes(string s)
        {
            s = s.Replace(ImageStream.ReduceMethod(15473), ImageStream.ReduceMethod(14896));
            return base.GetBytes(s);
        }
    }
}
