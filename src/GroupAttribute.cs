using System;
using System.Data;

namespace IxdaRex
{
    /// <summary>
    /// Runs work against a connection of the session database under a lock: UncheckGroup under the
    /// write lock, UpdateMemory under the read lock, ReduceMethod the older write form.
    /// </summary>
    public interface GroupAttribute<T> where T : IDbConnection
    {
        void UncheckGroup(Action<T> action);
        TResult UncheckGroup<TResult>(Func<T, TResult> func);
        void UpdateMemory(Action<T> action);
        TResult UpdateMemory<TResult>(Func<T, TResult> func);
        void ReduceMethod(Action<T> action);
    }
}
