/*
 * Callback type that takes one HopRow and returns nothing.
 */
using IxdaRex.WPF;

namespace IxdaRex;

public delegate void ActionSet(HopRow row);
