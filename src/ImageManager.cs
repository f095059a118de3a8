/*
 * Casts an object to a WPF CommandBinding, raising InvalidCastException for other types; the Image
 * alias among the usings selects the WPF control over the project's own Image class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Seldevel.Common;
using Seldevel.Controller;
using MagHubShared.Messaging.Messages;
using Seldevel.Settings;
using System.Windows.Controls.Primitives;
using Image = System.Windows.Controls.Image;

namespace IxdaRex
{
    sealed class ImageManager
    {
        internal static System.Windows.Input.CommandBinding ReduceMethod (object keywordsList)
        {
            return (System.Windows.Input.CommandBinding)keywordsList;
        }
    }
}
