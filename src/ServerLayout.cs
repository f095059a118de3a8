/*
 * Startable, stoppable, disposable source of ProjectType connections. It reports changes as a
 * NotifyCollectionChangedAction together with the affected items.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    public interface ServerLayout : IDisposable
    {
        IEnumerable<ProjectType> Connections { get; }

        event SelectionTable<ProjectType> ConnectionsChanged;

        bool IsRunning { get; }

        void Start();

        void Stop();
    }
}
