/*
 * Casts an object to EventHandler of DirectoryEventArgs; a null input returns null, and other
 * types throw.
 */
using System;

namespace IxdaRex
{
    internal sealed class ProjectEditor
    {
        internal static EventHandler<DirectoryEventArgs> ReduceMethod(object keywordsList)
        {
            return (EventHandler<DirectoryEventArgs>)keywordsList;
        }
    }
}
