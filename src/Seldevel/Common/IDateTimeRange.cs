/*
 * A start and end timestamp pair; ICollector.GetDataTemporals returns one.
 */
namespace Seldevel.Common
{
	using Remoting;
	using System;

	[Contract ( 1 )]
	public interface IDateTimeRange
	{
		[Member ( 1 )]
		DateTime Start { get; set; }

		[Member ( 2 )]
		DateTime End { get; set; }

	}
}
