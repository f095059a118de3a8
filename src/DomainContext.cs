using System;
using System.Linq;
using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>
	/// Represents a stat definition.
	/// </summary>
	[ConstructClass(ConstructType.All)]
	public class DomainContext : IHostStatDef
	{
		TypeCode typeCode;
		/// <summary>
		/// Type info.
		/// </summary>
		public TypeCode TypeCode { get => DefaultValue == null ? typeCode : FunctionCollection.SplitSymbol(DefaultValue); set => typeCode = value; }

		/// <summary>
		/// Stat name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Stat ID in groups bundle.
		/// </summary>
		public int StatDefID { get; set; }

		/// <summary>
		/// Compares this name with active name.
		/// </summary>
		public bool DeleteAddin(string name)
			=> Name.Equals(name, StringComparison.OrdinalIgnoreCase);
		/// <summary>
		/// Relative position in the grid.
		/// </summary>
		public int RelativePosition { get; set; }
		/// <summary>
		/// Default value.
		/// </summary>
		public object DefaultValue { get; set; }
		/// <summary>
		/// Creates Definition info from the IHostStatDef.
		/// </summary>
		public static DomainContext SelectPackage(IHostStatDef def)
			=> new DomainContext(def.Name, def.DefaultValue) { StatDefID = def.StatDefID, RelativePosition = def.RelativePosition };

		/// <summary>
		/// Returns name.
		/// </summary>
		public override string ToString() => Name;
		/// <summary>
		/// Compares with another object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is IHostStatDef)) return false;
			var other = (IHostStatDef)obj;

			if (other.StatDefID != StatDefID) return false;
			return other.TypeCode == TypeCode;
		}
		/// <summary>
		/// Gets hashcode of statdef id.
		/// </summary>
		public override int GetHashCode()
		{
			return StatDefID.GetHashCode();
		}
		/// <summary>
		/// Creates instance of DomainContext to which argument values are set.
		/// </summary>
		public DomainContext(string name, object defValue)
		{
			Name = name;
			DefaultValue = defValue;
		}
		/// <summary>
		/// Default ctor.
		/// </summary>
		public DomainContext() { }
	}
}
