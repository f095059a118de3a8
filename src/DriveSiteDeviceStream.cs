/*
 * Views an object as a WPF TabItem, yielding null instead of an exception when it is null or some
 * other type.
 */
using System.CodeDom;
using System.Windows;
using Microsoft.CSharp;

namespace IxdaRex
{
    sealed class DriveSiteDeviceStream
    {
        internal static System.Windows.Controls.TabItem ReduceMethod (object keywordsList)
        {
            return keywordsList as System.Windows.Controls.TabItem;
        }
    }
}
