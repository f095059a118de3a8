/*
 * Converts an object to ListCollectionView with as, giving null on any mismatch.
 */
using System.Windows.Data;

namespace IxdaRex;

internal sealed class StoreEditor
{
  internal static ListCollectionView ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ListCollectionView;
  }
}
