using System;
using Seldevel.Controller;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// Base of the view models of one session (MenuItemToken) and of a summary (DialogToken): the
    /// ping server, the view state of the graphs, the display settings, the column definitions,
    /// the time graphs, and the error event that their failures go to.
    /// </summary>
    public abstract class ComponentCollection : IDisposable
    {
        protected IPingServer _collectorService;

        protected ComponentCollection(IPingServer pingServer, DisplaySettings displaySettings, GeneralSettings generalSettings)
        {
            _collectorService = pingServer;
            sv = displaySettings;
            GeneralSettings = generalSettings;
            sy = new PathContext();
        }

        public event OutlineLayout IncreaseActivity;

        /// <summary>The view state of the graphs (focus, time graph period, live scrolling).</summary>
        public PathContext sy { get; private set; }

        public PathContext TimeGraph => sy;

        public PathContext View => sy;

        public PathContext HashWithDepth => sy;

        public DisplaySettings sv { get; set; }

        public DisplaySettings DisplaySettings
        {
            get => sv;
            set => sv = value;
        }

        public GeneralSettings GeneralSettings { get; private set; }

        public ActivityStack ColDefs { get; protected set; }

        public ActivityStack DefaultColDefs { get; protected set; }

        public virtual Toolbar TgvmCollection { get; protected set; }

        protected IPingServer sz
        {
            get => _collectorService;
            set => _collectorService = value;
        }

        /// <summary>Sets the configuration by ID.</summary>
        public abstract void UncheckGroup(string configID);

        /// <summary>The trace interval.</summary>
        public abstract TimeSpan UpdateMemory();

        /// <summary>Sets the trace interval.</summary>
        public abstract void LoadPackage(TimeSpan traceInterval);

        /// <summary>The configuration ID.</summary>
        public abstract string ReduceMethod();

        protected void UnregisterView(Exception exception)
        {
            IncreaseActivity?.Invoke(exception);
        }

        public virtual void Dispose()
        {
        }
    }
}
