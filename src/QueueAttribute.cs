/*
 * Contract that exposes an enumerable sequence of ActivatorResolver items.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    public interface QueueAttribute
    {
        IEnumerable<ActivatorResolver> ReduceMethod { get; }
    }
}
