using System;

namespace Seldevel.Model
{
	/// <summary>
	/// Definition of one per-host statistic: its ID, name, type, default and column position.
	/// </summary>
	public interface IHostStatDef
	{
		int StatDefID { get; set; }
		string Name { get; set; }
		TypeCode TypeCode { get; set; }
		object DefaultValue { get; set; }
		int RelativePosition { get; set; }
	}
}
