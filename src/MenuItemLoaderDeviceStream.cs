/*
 * Views an object as a TemplateTree, yielding null rather than throwing when the object is null or
 * of an unrelated type.
 */
using System.Windows;
using ActiproSoftware.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using Seldevel.Controller;
using Seldevel.ScriptedDOMPage;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    sealed class MenuItemLoaderDeviceStream
    {
        internal static TemplateTree ReduceMethod (object keywordsList)
        {
            return keywordsList as TemplateTree;
        }
    }
}
