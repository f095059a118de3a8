using System.ComponentModel;
using System.Net;
using System.Windows;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex.WPF
{
    /// <summary>
    /// One row of the hop grid: the hop's state from the trace graph (TraceGraphRow) as the cell
    /// templates bind it. A plain class: the graph element and the circle visibility are held as
    /// object and bool, so the row loads where no WPF assembly can.
    /// </summary>
    public class HopRow : INotifyPropertyChanged
    {
        private static readonly PropertyChangedEventArgs AllChangedArgs = new PropertyChangedEventArgs(null);
        private ProjectSet traceGraphRow;
        private readonly DisplaySettings displaySettings;
        private object hopGraph;
        private bool hopCircleHidden;
        private bool hasTimeGraph;
        private string focusLabel = string.Empty;
        private string targetCountLabel = string.Empty;
        private int latencyLevel;

        public HopRow(ProjectSet traceGraphRow, DisplaySettings displaySettings, AssistantQueue textMeasurer)
        {
            this.traceGraphRow = traceGraphRow;
            this.displaySettings = displaySettings;
            latencyLevel = ComputeLatencyLevel();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectSet TraceGraphRow => traceGraphRow;

        public DisplaySettings Settings => displaySettings;

        public IHost Host => traceGraphRow?.Host;

        public ICollector Collector => traceGraphRow?.Collector;

        public int Hop => traceGraphRow?.Hop ?? 0;

        public IPAddress IP => traceGraphRow?.IP;

        public string Name => traceGraphRow?.Name;

        public bool IsFinalRow { get; protected set; }

        public FrameworkElement HopGraph
        {
            get => (FrameworkElement)hopGraph;
            set => hopGraph = value;
        }

        public Visibility HopCircleVisibility
        {
            get => hopCircleHidden ? Visibility.Hidden : Visibility.Visible;
            set => hopCircleHidden = value != Visibility.Visible;
        }

        public bool HasTimeGraph
        {
            get => hasTimeGraph;
            set
            {
                if (hasTimeGraph == value)
                    return;
                hasTimeGraph = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasTimeGraph)));
            }
        }

        public string FocusLabel
        {
            get => focusLabel;
            set
            {
                focusLabel = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FocusLabel)));
            }
        }

        public string TargetCountLabel
        {
            get => targetCountLabel;
            set
            {
                targetCountLabel = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(TargetCountLabel)));
            }
        }

        /// <summary>
        /// 0 below the warning level of the display settings, 1 from it, 2 from the critical
        /// level; a hop with no average yet is 0.
        /// </summary>
        public int LatencyLevel => latencyLevel;

        /// <summary>
        /// Takes the hop's new trace graph row; the caller raises the notifications.
        /// </summary>
        public void Update(ProjectSet traceGraphRow)
        {
            this.traceGraphRow = traceGraphRow;
            latencyLevel = ComputeLatencyLevel();
        }

        /// <summary>
        /// Re-reads the latency level after the display settings changed.
        /// </summary>
        public void SetHopColor()
        {
            int level = ComputeLatencyLevel();
            if (level == latencyLevel)
                return;
            latencyLevel = level;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(LatencyLevel)));
        }

        /// <summary>
        /// Tells the bindings that every value of the row may have changed.
        /// </summary>
        public void FireChangeNotifications()
        {
            latencyLevel = ComputeLatencyLevel();
            OnPropertyChanged(AllChangedArgs);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        private int ComputeLatencyLevel()
        {
            float average = traceGraphRow?.Average ?? float.NaN;
            if (displaySettings == null || float.IsNaN(average))
                return 0;
            if (average >= displaySettings.LatencyLevelCritical)
                return 2;
            return average >= displaySettings.LatencyLevelWarn ? 1 : 0;
        }
    }
}
