/*
 * Reports a collector's new trace interval as a TimeSpan.
 */
namespace Seldevel.Controller
{
	using Remoting;
	using System;

	[Contract ( 1 )]
	public interface ITraceIntervalChangedArgs
	{
		[Member ( 1 )]
		TimeSpan Interval { get; set; }

		[Member ( 2 )]
		string CollectorID{ get; set; }
	}
}
