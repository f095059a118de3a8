/*
 * Callback type that receives IRouteChangeEventArgs and returns nothing.
 */
using Seldevel.Model;

namespace IxdaRex;

public delegate void BookmarkDictionary(IRouteChangeEventArgs args);
