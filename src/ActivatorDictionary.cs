/*
 * Declares calls that each hand a connection of type nameID, which must be an IDbConnection, to a
 * caller's Action or Func. The Func overloads pass the callback's result back to the caller.
 */
using System;
using System.Data;

namespace IxdaRex
{
    public interface ActivatorDictionary<nameID> where nameID : IDbConnection
    {
        [Obsolete("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.")]
        void PublishIcon(Action<nameID> p0);
        void ResolvePlugin(Action<nameID> p0);
        T0 ResolvePlugin<T0>(Func<nameID, T0> p0);
        T0 DeleteAspect<T0>(Func<nameID, T0> p0);
        void DeleteAspect(Action<nameID> p0);
    }
}
