/*
 * Records the outcome of importing one target. It pairs the source layout with either the
 * collector created for it or the exception that stopped the import. It also carries a host list
 * that starts empty.
 */
using Seldevel.Controller;
using Seldevel.Model;
using System;
using System.Collections.Generic;

namespace IxdaRex {
	public class MethodConverter
	{
		private StreamLayout legacyTarget;

		private ICollector collector;

		private Exception exception;

		private List<IHost> visibleTimeGraphs;

		public ICollector Collector
		{
			get
			{
				return this.collector;
			}
			set
			{
				this.collector = value;
			}
		}

		public Exception Exception
		{
			get
			{
				return this.exception;
			}
			set
			{
				this.exception = value;
			}
		}

		public StreamLayout LegacyTarget
		{
			get
			{
				return this.legacyTarget;
			}
			set
			{
				this.legacyTarget = value;
			}
		}

		public List<IHost> VisibleTimeGraphs
		{
			get
			{
				return this.visibleTimeGraphs;
			}
			private set
			{
				this.visibleTimeGraphs = value;
			}
		}

		public MethodConverter()
		{
			// The list is created here and its setter is private, so the instance always starts
			// with an empty list rather than null.
			this.visibleTimeGraphs = new List<IHost>();
		}
	}
}
