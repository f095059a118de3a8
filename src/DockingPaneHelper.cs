/*
 * Pairs a GroupManager with a SummaryChangeType as a plain mutable holder; both setters store the
 * given value without any check.
 */
using Seldevel.Model;

namespace IxdaRex
{
    public class DockingPaneHelper
    {
        private GroupManager currentWrapper;
        private SummaryChangeType change;

        public GroupManager TargetItem
        {
            get { return currentWrapper; }
            set
            {
                currentWrapper = value;
            }
        }

        public SummaryChangeType Change
        {
            get { return change; }
            set { change = value; }
        }
    }
}
