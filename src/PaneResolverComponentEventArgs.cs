/*
 * Casts an object to an Rx AsyncSubject of ITraceEventArgs; an object of any other type throws
 * InvalidCastException.
 */
using System.Reactive.Subjects;
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class PaneResolverComponentEventArgs
    {
        internal static AsyncSubject<ITraceEventArgs> PublishIcon(object nameID)
        {
            return (AsyncSubject<ITraceEventArgs>)nameID;
        }
    }
}
