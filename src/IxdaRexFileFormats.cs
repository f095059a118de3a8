/*
 * Resets a nullable-mode awaiter and a nullable sort direction, counts an ISquadSummary array,
 * casts to Polyline, and hands out the type handle of IDictionary<string, object>. The resets
 * write into the caller's variable through ref.
 */
namespace IxdaRex
{
    internal sealed class PaneListDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<System.Nullable<Seldevel.Persistence.SessionPersistenceMode>> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<System.Nullable<Seldevel.Persistence.SessionPersistenceMode>>);
        }
    }
    internal sealed class PaneOptions
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            // This is the handle of the interface type itself, not of any dictionary class that
            // implements it.
            return typeof(System.Collections.Generic.IDictionary<string, object>).TypeHandle;
        }
    }
    internal sealed class PaneQueue
    {
        internal static nuint ReduceMethod(Seldevel.Persistence.ISquadSummary[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
    internal sealed class PaneService
    {
        internal static void ReduceMethod(ref System.Nullable<System.ComponentModel.ListSortDirection> keywordsList)
        {
            // Leaves the value null, so HasValue becomes false.
            keywordsList = default(System.Nullable<System.ComponentModel.ListSortDirection>);
        }
    }
    internal sealed class PaneSet
    {
        internal static System.Windows.Shapes.Polyline ReduceMethod(object keywordsList)
        {
            return (System.Windows.Shapes.Polyline)keywordsList;
        }
    }
}
