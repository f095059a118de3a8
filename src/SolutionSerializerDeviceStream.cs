/*
 * Casts an object to SelectionTable of ProjectType, and throws when the object is any other
 * instance of that generic type.
 */
namespace IxdaRex
{
    internal sealed class SolutionSerializerDeviceStream
    {
        internal static SelectionTable<ProjectType> ReduceMethod(object keywordsList)
        {
            return (SelectionTable<ProjectType>)keywordsList;
        }
    }
}
