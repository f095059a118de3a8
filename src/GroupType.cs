/*
 * Views an object as a RegistryEditor, yielding null for null or any other type.
 */
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class GroupType
    {
        internal static RegistryEditor ReduceMethod (object keywordsList)
        {
            return keywordsList as RegistryEditor;
        }
    }
}
