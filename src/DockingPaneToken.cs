/*
 * Pairs a target item with a change kind, both exposed as plain settable properties without
 * checks.
 */
using System.Windows;
namespace IxdaRex
{
    public class DockingPaneToken
    {
        /// <summary>
        /// Backing field for TargetItem despite its name.
        /// </summary>
        private DeploymentInvoker keywordsList;

        private Seldevel.Model.SummaryChangeType change;

        public DockingPaneToken()
        {
        }

        public DeploymentInvoker TargetItem { get => keywordsList; set => keywordsList = value; }

        public Seldevel.Model.SummaryChangeType Change { get => change; set => change = value; }
    }
}
