using System.Reactive.Subjects;
using Seldevel.Model;

namespace IxdaRex
{
    sealed class BitmapTypeVectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static AsyncSubject<ITraceEventArgs> SplitSymbol(object wrapperCount)
        {
            return (AsyncSubject<ITraceEventArgs>)wrapperCount;
        }
    }

}
