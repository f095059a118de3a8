/*
 * Pairs a FileCollection target with a SummaryChangeType in a plain mutable holder whose
 * properties read and write two backing fields.
 */
using Seldevel.Model;

namespace IxdaRex
{
    public class DeploymentStack
    {
        private FileCollection targetItem;
        private SummaryChangeType change;

        public DeploymentStack()
        {
        }

        public FileCollection TargetItem
        {
            get => this.targetItem;
            set => this.targetItem = value;
        }

        public SummaryChangeType Change
        {
            get => this.change;
            set => this.change = value;
        }
    }
}
