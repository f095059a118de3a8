using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace IxdaRex
{
	/// <summary>
	/// Defines a collection of Tokens.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class ActivityStack : List<MethodStack>
	{
		private ActivityDictionary _statDefs;

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.ActivityStack'.
		/// </summary>
		public ActivityStack() : base()
		{
		}

		/// <summary>
		/// Get/set the stat defs used to define StatNames for Tokens
		/// </summary>
		[JsonProperty]
		public ActivityDictionary StatDefs { get => _statDefs; set => _statDefs = value; }

		/// <summary>
		/// Internal deep copy
		/// </summary>
		public object UncheckGroup()
		{
			var mappings = new ActivityStack
			{
				StatDefs = StatDefs
			};
			// Each token is copied through its own LoadPackage, but StatDefs is shared by
			// reference between the original and the copy.
			mappings.AddRange(this.Select(token => (MethodStack)token.LoadPackage()));
			return mappings;
		}

		/// <summary>
		/// Deep copy.
		/// </summary>
		public ActivityStack UpdateMemory()
		{
			return (ActivityStack)UncheckGroup();
		}

		/// <summary>
		/// Gets a <see cref="MethodStack"/> by name. Returns null if none is found.
		/// </summary>
		public MethodStack LoadPackage(string name)
		{
			// Matching ignores case, so "hop" finds "Hop". When several tokens share a name, only
			// the first is returned.
			return this.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// If the specified token exists, removes it.
		/// </summary>
		/// <param name="v"></param>
		public void ClearOutline(string v)
		{
			// Only the first token matching case-insensitively is removed, so any duplicates stay
			// in the list.
			var tok = LoadPackage(v);
			if (tok != null)
				Remove(tok);
		}
	}
}
