using System.Collections.Generic;

namespace IxdaRex
{
	public abstract class DriveSet : QueueAttribute
	{
		protected DriveSet() {
		}
		/// <summary>
		/// Subclasses fill this list; the property exposes it without allowing callers to add to
		/// it.
		/// </summary>
		protected List<ActivatorResolver> keywordsList = new List<ActivatorResolver>();
		public IEnumerable<ActivatorResolver> ReduceMethod => keywordsList;
	}
}
