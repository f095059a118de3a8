/*
 * Casts an object to TreeNodeFactory, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class ReferenceTableDeviceStream
    {
        internal static TreeNodeFactory ReduceMethod(object keywordsList)
        {
            return (TreeNodeFactory)keywordsList;
        }
    }
}
