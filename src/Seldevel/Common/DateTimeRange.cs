using System;
using Remoting;

namespace Seldevel.Common
{
	/// <summary>
	/// A span of time, as a collector reports the times of its samples.
	/// </summary>
	[ConstructClass(ConstructType.All)]
	public class DateTimeRange : IDateTimeRange
	{
		public DateTime Start { get; set; }

		public DateTime End { get; set; }
	}
}
