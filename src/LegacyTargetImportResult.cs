/*
 * Carries the outcome of importing one legacy target: the settings that were read, the collector
 * tied to them, any exception raised, and a list of hosts. It is a plain data holder with no
 * logic, so callers decide what a null Collector or a non-null Exception means.
 */
using System;
using System.Collections.Generic;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    public class LegacyTargetImportResult
    {
        private LegacyTargetSettings legacyTarget;
        public LegacyTargetSettings LegacyTarget
        {
            get
            {
                return legacyTarget;
            }

            set
            {
                legacyTarget = value;
            }
        }


        private ICollector collector;
        public ICollector Collector
        {
            get
            {
                return collector;
            }

            set
            {
                collector = value;
            }
        }

        private Exception exception;
        public Exception Exception
        {
            get
            {
                return exception;
            }

            set
            {
                exception = value;
            }
        }

        /// <summary>
        /// The list is created up front and its setter is private, so callers never get null from
        /// VisibleTimeGraphs and add hosts to this list instead of replacing it.
        /// </summary>
        private List<IHost> visibleTimeGraphs = new List<IHost>();
        public List<IHost> VisibleTimeGraphs
        {
            get
            {
                return visibleTimeGraphs;
            }

            private set
            {
                visibleTimeGraphs = value;
            }
        }
    }
}
