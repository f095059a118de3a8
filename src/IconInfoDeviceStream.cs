/*
 * Views an object as an ItemsControl, so derived controls such as ListBox also match; other types
 * give null.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class IconInfoDeviceStream
    {
        internal static ItemsControl ReduceMethod (object keywordsList)
        {
            return keywordsList as ItemsControl;
        }
    }
}
