/*
 * Views an object as an IPEndPoint, giving null for null or any other type.
 */
using Microsoft.Win32;

namespace IxdaRex
{
    sealed class EditorOptions
    {
        internal static System.Net.IPEndPoint ReduceMethod (object keywordsList)
        {
            return keywordsList as System.Net.IPEndPoint;
        }
    }
}
