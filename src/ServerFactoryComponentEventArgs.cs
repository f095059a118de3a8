/*
 * Casts an object to a WPF ListCollectionView; an object of any other type throws
 * InvalidCastException.
 */
using System.Windows.Data;

namespace IxdaRex
{
    internal sealed class ServerFactoryComponentEventArgs
    {
        internal static ListCollectionView PublishIcon(object nameID)
        {
            return (ListCollectionView)nameID;
        }
    }
}
