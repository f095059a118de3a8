/*
 * Reports a collector's status change: which collector, the action, the new status, and whether it
 * is the first start.
 */
namespace Seldevel.Controller
{
	using Remoting;
	using System;

	[Contract ( 1 )]
	public interface ICollectorStatusEventArgs
	{
		[Member ( 1 )]
		string CollectorID { get; set; }

		[Member ( 2 )]
		CollectorAction Action { get; set; }

		[Member ( 3 )]
		CollectorStatus NewStatus { get; set; }

		[Member ( 4 )]
		bool FirstTimeStarted { get; set; }
	}
}
