/*
 * Casts an object to RemoteLicense, throwing InvalidCastException on any other type.
 */
using Seldevel.Licensing;

namespace IxdaRex
{
    sealed class EditorScope
    {
        internal static RemoteLicense ReduceMethod (object keywordsList)
        {
            return (RemoteLicense)keywordsList;
        }
    }
}
