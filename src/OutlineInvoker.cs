using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// Names the sessions about to be deleted.
    /// </summary>
    public delegate void OutlineInvoker(List<string> sessionIds);
}
