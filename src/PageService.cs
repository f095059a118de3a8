/*
 * Holds a single public byte array field named Bytes.
 */
using System.IO.Compression;

using NLog;

using Topshelf;

namespace IxdaRex
{
    class PageService
    {
        public byte[] Bytes;
    }
}
