using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Seldevel.Utils
{
	/// <summary>
	/// An enum-like class: each member is a public static readonly field of the subclass holding
	/// one instance with a stored short Value and a Name.
	/// </summary>
	public abstract class Enumeration : IComparable
	{
		protected Enumeration(short value, string name)
		{
			Value = value;
			Name = name;
		}

		public short Value { get; }

		public string Name { get; }

		public override string ToString() => Name;

		/// <summary>
		/// Every member of T, in declaration order.
		/// </summary>
		public static IEnumerable<T> GetAll<T>() where T : Enumeration
		{
			return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
				.Where(field => field.FieldType == typeof(T))
				.Select(field => (T)field.GetValue(null));
		}

		/// <summary>
		/// The member of T with this Value, or the first member when none has it.
		/// </summary>
		public static T FromValueOrFirst<T>(short value) where T : Enumeration
		{
			var all = GetAll<T>().ToList();
			return all.FirstOrDefault(item => item.Value == value) ?? all.First();
		}

		public override bool Equals(object obj)
		{
			var other = obj as Enumeration;
			return other != null && other.GetType() == GetType() && other.Value == Value;
		}

		public override int GetHashCode() => Value.GetHashCode();

		public int CompareTo(object other) => Value.CompareTo(((Enumeration)other).Value);
	}
}
