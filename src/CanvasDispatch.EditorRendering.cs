/*
 * Declares a contract in which each member accepts a delegate taking a TConnection (any
 * IDbConnection) and passes back that delegate's result or Task where it has one; opening, sharing
 * or disposing the connection is left to implementers.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace IxdaRex
{
    public interface EditorService<TConnection> where TConnection : IDbConnection
    {

        T0 DeleteConfig<T0>(Func<TConnection, T0> func);

        Task<T0> OrderPlugin<T0>(Func<TConnection, Task<T0>> func);

        [Obsolete("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.")]        
        void UncheckSelection(Action<TConnection> action);

        [Obsolete("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.")]        
        Task ClosePage(Func<TConnection, Task> func);

        Task ConnectSymbol(Func<TConnection, Task> action);

        void ExtractStub(Action<TConnection> action);

        /// <summary>
        /// Value-returning overload of the void ExtractStub; ConnectSymbol likewise pairs a plain
        /// Task form with a Task&lt;T0&gt; form.
        /// </summary>
        T0 ExtractStub<T0>(Func<TConnection, T0> action);
        Task<T0> ConnectSymbol<T0>(Func<TConnection, Task<T0>> func);
    }
}
