using Remoting;
using System;

namespace Seldevel.Model
{
	/// <summary>
	/// Definition of one per-host statistic: its ID, name, type, default and column position.
	/// </summary>
	[Contract(1)]
	public interface IHostStatDef
	{
		[Member(1)]
		int StatDefID { get; set; }
		[Member(2)]
		string Name { get; set; }
		[Member(3)]
		TypeCode TypeCode { get; set; }
		object DefaultValue { get; set; }
		[Member(4)]
		int RelativePosition { get; set; }
	}
}
