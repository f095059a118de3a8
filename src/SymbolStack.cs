/*
 * Disposable interface that can be started and stopped, enumerates AspectType connections, and
 * raises ConnectionsChanged with the action and affected items.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    public interface SymbolStack : IDisposable
    {
        IEnumerable<AspectType> Connections { get; }
        bool IsRunning { get; }
        void Start();
        void Stop();
        event FormDictionary<AspectType> ConnectionsChanged;
    }
}
