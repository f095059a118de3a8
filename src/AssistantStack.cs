/*
 * Declares a generic contract for running callbacks against a connection of type T, which must
 * implement IDbConnection. Callbacks come either as side-effecting actions or as functions whose
 * result is handed back to the caller.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    public interface AssistantStack<T> where T : IDbConnection {
        [Obsolete("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.", false)]
        void DetachControl(Action<T> action);
        void OrderSymbol(Action<T> action);
        TResult OrderSymbol<TResult>(Func<T, TResult> func);
        TResult DisposeResource<TResult>(Func<T, TResult> func);
    }
}
