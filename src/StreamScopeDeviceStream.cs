/*
 * Casts an object to a WPF ListCollectionView; a null input returns null, and other collection
 * views throw.
 */
using System.Windows.Data;

namespace IxdaRex
{
    internal sealed class StreamScopeDeviceStream
    {
        internal static ListCollectionView ReduceMethod(object keywordsList)
        {
            return (ListCollectionView)keywordsList;
        }
    }
}
