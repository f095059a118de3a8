using System;

namespace Seldevel.Model
{
	public interface INextTraceStartedEventArgs
	{
		DateTime TraceDatime { get; set; }
		TimeSpan TraceInterval { get; set; }
	}
}
