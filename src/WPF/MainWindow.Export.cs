using System.IO;
using Microsoft.Win32;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The main window's export as text (the File menu): the active trace's samples as CSV. A part
    /// of its own, as it needs the documents part's TraceWindow.
    /// </summary>
    public partial class MainWindow
    {
        partial void ConnectExportMenu()
        {
            exportTextMenu.Click += (s, e) => ExportAsText();
        }

        /// <summary>
        /// The export dialog (MenuService) chooses the date format, the layout and whether only the
        /// graphs' focus range is written; the engine's collector gives the text.
        /// </summary>
        private void ExportAsText()
        {
            TraceWindow trace = LoadPackage();
            if (trace == null || !trace.TraceSettings.HasCollector)
            {
                return;
            }
            var timeGraph = trace.TraceSettings.TimeGraph;
            var focusRange = new AddinFactory { Start = (timeGraph.FocusRightTime - timeGraph.FocusPeriod).Ticks, End = timeGraph.FocusRightTime.Ticks };
            PartitionLoader options = MenuService.UncheckGroup(focusRange);
            if (options == null)
            {
                return;
            }
            var dialog = new SaveFileDialog
            {
                FileName = NetworkOptions.ReduceMethod(trace.TraceSettings.TargetHost.PreferredName, ".csv", false),
                DefaultExt = ".csv",
                Filter = "CSV (.csv)|*.csv"
            };
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }
            var range = options.OnlyCurrentSampleSet ? focusRange : new AddinFactory();
            string csv = PingServer.GetCollectorByID(trace.TraceSettings.CollectorID).GetCsvString(options.WideFormat, options.DateFormat, range.Start, range.End);
            File.WriteAllText(dialog.FileName, csv);
        }
    }
}
