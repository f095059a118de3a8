/*
 * Casts an object to a TranslateTransform; other transforms such as a TransformGroup raise
 * InvalidCastException.
 */
using System.CodeDom;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxdaRex
{
    sealed class MenuDictionary
    {
        internal static TranslateTransform ReduceMethod (object keywordsList)
        {
            return (TranslateTransform)keywordsList;
        }
    }
}
