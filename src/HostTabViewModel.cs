/*
 * Orders deployment invokers by passing their ul members through a chain of ProjectSet comparers;
 * one ranks by what ReferenceLoader.ReduceMethod derives from collector and host IDs.
 */
using System;
using System.Collections.Generic;
namespace IxdaRex
{
    public class MemoryContext: IComparer<ProjectSet>
    {
        public MemoryContext()
        {
        }

        public int Compare(ProjectSet x, ProjectSet y)
            => (ReferenceLoader.ReduceMethod(x.Collector.CollectorID, x.Host.HostID)).CompareTo(ReferenceLoader.ReduceMethod(y.Collector.CollectorID, y.Host.HostID));
    }

    public class RegistrySettings : IComparer<DeploymentInvoker>
    {
        private readonly IEnumerable<IComparer<ProjectSet>> keywordsList;

        private bool ascending;

        /// <summary>
        /// When pathHandle is false, every criterion gets its arguments swapped, reversing the
        /// order.
        /// </summary>
        public RegistrySettings(IEnumerable<IComparer<ProjectSet>> keywordsList, bool pathHandle)
        {
            this.keywordsList = keywordsList;
            ascending = pathHandle;
        }

        public int Compare(DeploymentInvoker a, DeploymentInvoker b)
        {
            // Stays 0 for an empty criteria list, so all items tie; the first nonzero criterion
            // decides.
            int keywords = 0;
            foreach (var criterion in keywordsList)
            {
                if (ascending)
                    keywords = criterion.Compare(a?.ul, b?.ul);
                else
                    keywords = criterion.Compare(b?.ul, a?.ul);

                if (keywords != 0)
                    break;
            }

            return keywords;
        }
    }
}
