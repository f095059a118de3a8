/*
 * Casts to AsyncSubject<ITraceEventArgs>; the subject's state is untouched, and a wrong type
 * throws InvalidCastException.
 */
using System.Reactive.Subjects;
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class DriveDictionaryPackageStack
    {
        internal static AsyncSubject<ITraceEventArgs> HideFile(object queryPosition) => (AsyncSubject<ITraceEventArgs>)queryPosition;
    }
}
