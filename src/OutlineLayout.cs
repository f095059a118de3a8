using System;

namespace IxdaRex
{
    /// <summary>
    /// An exception reported for display or logging.
    /// </summary>
    public delegate void OutlineLayout(Exception exception);
}
