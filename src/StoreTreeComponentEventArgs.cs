/*
 * Narrows an object to TraceWindowDetails with the as operator. A null input, or an object of any
 * other type, yields null instead of throwing. Callers must therefore test the result for null
 * before they use it.
 */
using ICSharpCode.SharpZipLib.Zip;
using ActiproSoftware.Windows.Controls.DataGrid.Filtering;
using ActiproSoftware.Windows.Collections;
using ActiproSoftware.Windows.Input;
using ActiproSoftware.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using ActiproSoftware.Windows.Data;
using ActiproSoftware.Windows.Controls.DataGrid.Grouping;
using ActiproSoftware.Windows.Controls.DataGrid.Converters;
using Seldevel.ViewModel;
using Seldevel.Common;
using NLog;
using ActiproSoftware.Windows.Media.Imaging;
using System.Windows.Interop;
using IxdaRex.WPF.Helpers;
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    internal sealed class StoreTreeComponentEventArgs
    {
        internal static TraceWindowDetails PublishIcon(object nameID)
        {
            return nameID as TraceWindowDetails;
        }
    }
}
