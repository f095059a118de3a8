using Remoting;
using System;
using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>
	/// Represents a typed stat's definition.
	/// </summary>
	[HasSurrogateType(typeof(DomainContext))]
	public class GroupType<T0> : IHostStatDef
	{
		/// <summary>
		/// Default value.
		/// </summary>
		public T0 DefaultValue { get; set; }
		object IHostStatDef.DefaultValue { get => DefaultValue; set => DefaultValue = (T0)value; }
		/// <summary>
		/// ID to represent an instance in the groups bundle.
		/// </summary>
		public int StatDefID { get; set; }
		/// <summary>
		/// Name of a stat.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Enum value which represents type code.
		/// </summary>
		public TypeCode TypeCode { get => FunctionCollection.SplitSymbol(typeof(T0)); set => throw new InvalidOperationException(); }
		/// <summary>
		/// Position relative to visible items.
		/// </summary>
		public int RelativePosition { get; set; }

		/// <summary>
		/// Creates instance of GroupType typed def.
		/// </summary>
		public GroupType(string name, T0 defValue)
		{
			Name = name;
			DefaultValue = defValue;
		}

		/// <summary>
		/// Converts DomainContext to GroupType less cost.
		/// </summary>
		public static implicit operator GroupType<T0>(DomainContext def)
			=> new GroupType<T0>(def.Name, def.DefaultValue != null ? (T0)def.DefaultValue : default(T0)) { StatDefID = def.StatDefID, RelativePosition = def.RelativePosition };
		/// <summary>
		/// Converts GroupType typed def to DomainContext.
		/// </summary>
		public static implicit operator DomainContext(GroupType<T0> def)
			=> new DomainContext(def.Name, def.DefaultValue) { StatDefID = def.StatDefID, RelativePosition = def.RelativePosition };

		/// <summary>
		/// Returns Value in the host.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public T0 this[IRouteHostStat host, T0 def = default(T0)]
		{
			get
			{
				if (host == null) return def;
				return host.GetValue(this, def);
			}
			set
			{
				host.SetValue(this, value);
			}
		}
	}
}
