/*
 * Groups an outline manager, a collector, a captured exception and a list of hosts into one
 * mutable holder with no logic of its own.
 */
using System;
using System.Collections.Generic;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    public class BitmapInfo
    {
        private OutlineManager legacyTarget;
        private ICollector collector;
        private Exception exception;
        /// <summary>
        /// Created with the object so callers can add to it at once; the private setter keeps the
        /// list instance fixed while its contents may change.
        /// </summary>
        private List<IHost> visibleTimeGraphs = new List<IHost>();

        public BitmapInfo()
        {
        }

        public OutlineManager LegacyTarget
        {
            get { return legacyTarget; }
            set { legacyTarget = value; }
        }

        public ICollector Collector
        {
            get { return collector; }
            set { collector = value; }
        }

        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }

        public List<IHost> VisibleTimeGraphs
        {
            get { return visibleTimeGraphs; }
            private set { visibleTimeGraphs = value; }
        }
    }
}
