using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>Represents the base class for a statistic definition with a constructed type.</summary>
	/// <typeparam name="T0">The type of statistic that a collection keyword should be translated into.</typeparam>
	/// <remarks>The programmer must handle the unique type they are dealing with.</remarks>
	[Remoting.HasSurrogateType(typeof(ToolboxProvider))]
	public class ActionInvoker<T0> : IHostStatDef
	{
		#region Member Fields
		private T0 defaultValue;
		private int statDefID;
		private string name;
		private int relativePosition;
		#endregion

		#region Constructors
		/// <summary>Initializes a new instance of the <see cref="ActionInvoker{T0}"/> class.</summary>
		/// <param name="name">The name of the stat.</param>
		/// <param name="defaultValue">The default value for the stat.</param>
		public ActionInvoker(string name, T0 defaultValue)
		{
			Name = name;
			DefaultValue = defaultValue;
		}
		#endregion

		#region Properties
		/// <summary>Gets or sets the default value of the stat definition.</summary>
		public T0 DefaultValue { get => defaultValue; set => defaultValue = value; }

		/// <summary>
		/// Setting through the interface casts with (T0). A null or differently typed value throws
		/// when T0 is a value type.
		/// </summary>
		object IHostStatDef.DefaultValue { get => DefaultValue; set => DefaultValue = (T0)value; }

		/// <summary>Gets or sets the unique identifier for this stat.</summary>
		/// <value>The stat idenifier.</value>
		public int StatDefID { get => statDefID; set => statDefID = value; }

		/// <summary>Gets or sets the name of the stat definition.</summary>
		/// <value>The name.</value>
		public string Name { get => name; set => name = value; }

		/// <summary>Gets or sets the type code for this stat.</summary>
		public TypeCode TypeCode { get => TemplateFactory.ReduceMethod(typeof(T0)); set => throw new InvalidOperationException(); }

		/// <summary>Gets or sets the relative position of this definition 
		/// within its containing collection, if any.</summary>
		public int RelativePosition { get => relativePosition; set => relativePosition = value; }
		#endregion
		
		#region Implicit Converters
		/// <summary>Converts a Stream (non-instantiated) definition to a specific
		/// stat definition.</summary>
		/// <param name="def">The definition to convert.</param>
		/// <returns>The converted definition.</returns>
		public static implicit operator ActionInvoker<T0>(ToolboxProvider def) =>
			// causes copying but it may be a slight price to pay for preserving 
			// consistency with other conversions
			new ActionInvoker<T0>(def.Name, def.DefaultValue == null ? default(T0) : (T0)def.DefaultValue)
			{
				StatDefID = def.StatDefID,
				RelativePosition = def.RelativePosition
			};

		/// <summary>Converts a specific stat definition to a Stream (non-instantiated) definition.</summary>
		/// <param name="def">The definition to convert.</param>
		/// <returns>The converted definition.</returns>
		public static implicit operator ToolboxProvider(ActionInvoker<T0> def) =>
			// causes copying but it may be a slight price to pay for preserving 
			// consistency with other conversions
			new ToolboxProvider(def.Name, def.DefaultValue)
			{
				StatDefID = def.StatDefID,
				RelativePosition = def.RelativePosition
			};
		#endregion

		#region Indexers
		/// <summary>Gets or sets the typed value associated with the specified host stat.</summary>
		/// <value>The data model value.</value>
		[IndexerName("LoadPackage")]
		public T0 this[IRouteHostStat hostStat, T0 fallback = default(T0)]
		{
			// The fallback is returned when hostStat is null. When a host stat is present,
			// the fallback is what GetValue receives.
			get => hostStat == null ? fallback : hostStat.GetValue(this, fallback);
			// The setter requires a non-null hostStat.
			set => hostStat.SetValue(this, value);
		}
		#endregion
	}

	/// <summary>Base class for definitions encapsulating a stat packet in constructed form.</summary>
	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class ToolboxProvider : IHostStatDef
	{
		#region Member Fields
		private TypeCode typeCode;
		private string name;
		private int statDefID;
		private int relativePosition;
		/// <summary>
		/// Holds any boxed value. Its runtime type drives TypeCode whenever it is non-null.
		/// </summary>
		private object defaultValue;
		#endregion

		#region Constructors
		/// <summary>Initializes a new instance of the <see cref="ToolboxProvider"/> class.</summary>
		public ToolboxProvider() { }

		/// <summary>Initializes a new instance of the <see cref="ToolboxProvider"/> class.</summary>
		/// <param name="name">The name.</param>
		/// <param name="defaultValue">The default value for the stat.</param>
		public ToolboxProvider(string name, object defaultValue)
		{
			Name = name;
			DefaultValue = defaultValue;
		}
		#endregion

		#region Properties
		/// <summary>Gets or sets the construct type of the stat.</summary>
		public TypeCode TypeCode
		{
			get
			{
				var val = DefaultValue;
				// The stored typeCode is used only while DefaultValue is null. A non-null default
				// always overrides it, so a value set through the TypeCode setter is ignored in
				// that case.
				return val == null ? typeCode : TemplateFactory.ReduceMethod(val);
			}
			set => typeCode = value;
		}
		
		/// <summary>Gets or sets the name of the stat definition.</summary>
		/// <value>The name.</value>
		public string Name { get => name; set => name = value; }

		/// <summary>Gets or sets the unique identifier for this stat.</summary>
		/// <value>The stat idenifier.</value>
		public int StatDefID { get => statDefID; set => statDefID = value; }

		/// <summary>Convenience method to check if this <c>StatDefinition</c> instance matches the given string.</summary>
		/// <param name="value">Value to check.</param>
		/// <returns><c>true</c> if the given string matches the name, otherwise <c>false</c>.</returns>
		public bool ClearOutline(string value)
			=> Name.Equals(value, StringComparison.OrdinalIgnoreCase);

		/// <summary>Gets or sets the relative position of this definition 
		/// within its containing collection, if any.</summary>
		public int RelativePosition { get => relativePosition; set => relativePosition = value; }

		/// <summary>Gets or sets the default value of the stat definition.</summary>
		public object DefaultValue { get => defaultValue; set => defaultValue = value; }
		#endregion

		#region Methods
		/// <summary>Creates a new instance of <see cref="ToolboxProvider"/> that
		/// encapsulates the given <see cref="IHostStatDef"/>.</summary>
		/// <param name="def">The definition to encapsulate.</param>
		/// <returns>A constructed <see cref="ToolboxProvider"/> instance.</returns>
		public static ToolboxProvider ClearTemplate(IHostStatDef def) => new ToolboxProvider(def.Name, def.DefaultValue)
		{
			StatDefID = def.StatDefID,
			RelativePosition = def.RelativePosition
		};

		/// <summary>Converts this instance to its string representation.</summary>
		/// <returns>The name of the statistic.</returns>
		public override string ToString() => Name;

		/// <summary>Determines whether the specified object is equal to this instance.</summary>
		/// <param name="obj">The object to compare.</param>
		/// <returns>Equality between the <see cref="StatDefID"/> and <see cref="TypeCode"/> properties.</returns>
		public override bool Equals(object obj)
		{
			var def = ViewTable.ReduceMethod(obj);
			// Equality ignores Name and RelativePosition. Two definitions with the same ID and
			// type compare equal even if they have different names.
			return def == null ? false : def.StatDefID == StatDefID && def.TypeCode == TypeCode;
		}

		/// <summary>Calculates the hash code.</summary>
		/// <returns>The hash code of the <see cref="StatDefID"/> property.</returns>
		public override int GetHashCode() => StatDefID.GetHashCode();
		#endregion
	}
}
