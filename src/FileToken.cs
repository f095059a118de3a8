/*
 * Views an object as MetaSettings, giving null for null or any other type.
 */
using System.CodeDom;
using MetaUI;

namespace IxdaRex
{
    sealed class FileToken
    {
        internal static MetaSettings ReduceMethod (object keywordsList)
        {
            return keywordsList as MetaSettings;
        }
    }
}
