/*
 * Helpers that allocate QueueAttribute arrays and cast untyped objects to a two-argument handler,
 * to a list of ProcessConnectionModel and to BookmarkDesigner. The casts throw
 * InvalidCastException when the object is of another type.
 */
namespace IxdaRex
{
    internal sealed class PathServiceDeviceStream
    {
        internal static QueueAttribute[] ReduceMethod(int keywordsList)
        {
            // A count of 3 yields three default slots, and a negative count throws
            // OverflowException.
            return new QueueAttribute[keywordsList];
        }
    }
    internal sealed class PathSite
    {
        internal static System.Action<ConditionAttribute, AssistantDictionary> ReduceMethod(object keywordsList)
        {
            return (System.Action<ConditionAttribute, AssistantDictionary>)keywordsList;
        }
    }
    internal sealed class PathTableDeviceStream
    {
        internal static System.Collections.Generic.IList<IxdaRex.WPF.ProcessWindow.ProcessConnectionModel> ReduceMethod(object keywordsList)
        {
            return (System.Collections.Generic.IList<IxdaRex.WPF.ProcessWindow.ProcessConnectionModel>)keywordsList;
        }
    }
    internal sealed class PcitureAttribute
    {
        internal static BookmarkDesigner ReduceMethod(object keywordsList)
        {
            return (BookmarkDesigner)keywordsList;
        }
    }
}
