/*
 * Casts an object to a Json.NET JObject, throwing on any other token type, and resets a
 * ServerConnection task awaiter to its default.
 */
namespace IxdaRex
{
    internal sealed class OutlineCollection
    {
        internal static Newtonsoft.Json.Linq.JObject ReduceMethod(object keywordsList)
        {
            return (Newtonsoft.Json.Linq.JObject)keywordsList;
        }
    }
    internal sealed class PageDesignerDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ServerConnection> keywordsList)
        {
            // After this the awaiter references no task.
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ServerConnection>);
        }
    }
}
