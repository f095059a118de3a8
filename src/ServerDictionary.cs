/*
 * Casts an object to a non-generic Task; Task of T instances also pass, and a null input returns
 * null.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class ServerDictionary
    {
        internal static System.Threading.Tasks.Task ReduceMethod(object keywordsList)
        {
            return (System.Threading.Tasks.Task)keywordsList;
        }
    }
}
