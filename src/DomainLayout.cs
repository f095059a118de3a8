using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// Reads aggregated samples of one host of a stored session between two times (implemented by
    /// XmlFileScope).
    /// </summary>
    public interface DomainLayout
    {
        List<QueueInvoker> ReduceMethod(int sessionDbID, int hostDbID, DateTime start, DateTime end);
    }
}
