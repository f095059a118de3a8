/*
 * Casts an object to NotifyCollectionChangedEventHandler; null passes through, and another type
 * throws InvalidCastException.
 */
using System.Collections.Specialized;

namespace IxdaRex;

internal sealed class XmlFile
{
  internal static NotifyCollectionChangedEventHandler ClearTextFile(object currentWrapper)
  {
    return (NotifyCollectionChangedEventHandler)currentWrapper;
  }
}
