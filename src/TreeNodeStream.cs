using System;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// This class is an aggregated container for settings and sample times used by the trace.
    /// </summary>
    public class TreeNodeStream
    {
        private AssistantSettings _routes;
        private ToolboxInfo _sampleSets = new ToolboxInfo();
        private RegistryScope _comments = new RegistryScope();

        public TreeNodeStream()
        {
            Routes = new AssistantSettings();
        }

        /// <summary>
        /// The first time in <see cref="SampleSets.SaveStore"/>, or <see cref="DateTime.MaxValue"/> if there is none.
        /// </summary>
        public DateTime ReduceMethod
        {
            get
            {
                // FirstOrDefault yields default(DateTime) both for an empty store and for a stored
                // default value; either case is reported as DateTime.MaxValue, so a caller taking
                // a minimum over several streams ignores an empty one.
                DateTime first = SampleSets.SaveStore.FirstOrDefault();
                if (first == default(DateTime))
                    first = DateTime.MaxValue;
                return first;
            }
        }

        /// <summary>
        /// The last time in <see cref="SampleSets.SaveStore"/>.
        /// </summary>
        public DateTime UncheckGroup => SampleSets.SaveStore.LastOrDefault();

        /// <summary>
        /// <see cref="IxdaRex.AssistantSettings"/> container.
        /// </summary>
        public AssistantSettings Routes { get { return _routes; } private set { _routes = value; } }

        /// <summary>
        /// <see cref="IxdaRex.ToolboxInfo"/> container.
        /// </summary>
        public ToolboxInfo SampleSets { get { return _sampleSets; } private set { _sampleSets = value; } }

        /// <summary>
        /// <see cref="IxdaRex.RegistryScope"/> container.
        /// </summary>
        public RegistryScope Comments { get { return _comments; } private set { _comments = value; } }

        /// <summary>
        /// Clears the <see cref="SampleSets"/> container and the <see cref="Routes"/> template.
        /// </summary>
        public void UpdateMemory()
        {
            // Only the sample times and the route template are cleared; Comments and the container
            // instances themselves are kept, so references held by callers stay valid.
            SampleSets.Clear();
            Routes.ClearTemplate();
        }
    }
}
