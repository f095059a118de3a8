using System;

namespace IxdaRex
{
    /// <summary>
    /// An exception a Sentinel reported for one of its sessions, kept with the session's others:
    /// its source names where it came from, its message is the bundle as JSON. (BookmarkFactory.cs
    /// holds other classes.)
    /// </summary>
    public class BookmarkFactory : Exception
    {
        public BookmarkFactory(string source, string bundleJson)
            : base(bundleJson)
        {
            Source = source;
        }
    }
}
