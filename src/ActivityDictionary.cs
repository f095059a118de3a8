using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>Stores a collection of statistic definitions, including the core stats.</summary>
	/// <remarks>Definitions are keyed by name, ignoring case. Do not keep your own dependencies
	///          on the indexes assigned here, as they depend on the order of registration.</remarks>
	public class ActivityDictionary
	{
		#region Constants
		/// <summary>
		/// Names of the core stats. Registration matches names ignoring case, so these names act as
		/// reserved keys in every dictionary.
		/// </summary>
		public const string keywordsList = "HasAlert";
		public const string pathHandle = "ConfigName";
		public const string userData = "SentinelName";
		public const string versionLength = "CollectorStatus";
		public const string nodeMap = "LastLatency";
		public const string variableList = "Jitter";
		public const string firstCancel = "Average";
		public const string managerEnabled = "Minimum";
		public const string nextVariable = "Maximum";
		public const string previousAddress = "TotalPacketCount";
		public const string dataID = "LostPacketCount";
		public const string fontList = "HostHopNumber";
		#endregion

		#region Member Fields
		/// <summary>
		/// Keyed by name, ignoring case. Registering a name again replaces the earlier entry, so
		/// each name appears only once.
		/// </summary>
		private readonly Dictionary<string, IHostStatDef> StatDefs;
		/// <summary>
		/// Only the prime dictionary gives out StatDefIDs. Other dictionaries keep whatever ID was
		/// copied in with each definition.
		/// </summary>
		private readonly bool IsPrimeDictionary;
		
		/// <summary>
		/// Starts at -1 so the first Interlocked.Increment returns 0. The first registered stat
		/// gets position 0, the next gets 1, and so on.
		/// </summary>
		private int _CurrentStatID = -1;

		// Core stats
		private ActionInvoker<bool> _HasAlert;
		private ActionInvoker<string> _ConfigName;
		private ActionInvoker<string> _SentinelName;
		private ActionInvoker<Seldevel.Controller.CollectorStatus> _CollectorStatus;
		private ActionInvoker<float> _LastLatency;
		private ActionInvoker<float> _Jitter;
		private ActionInvoker<float> _Average;
		private ActionInvoker<float> _Minimum;
		private ActionInvoker<float> _Maximum;
		private ActionInvoker<int> _TotalPacketCount;
		private ActionInvoker<int> _LostPacketCount;
		private ActionInvoker<ushort> _HostHopNumber;

		private List<AssistantSite> _ScriptedDefs = new List<AssistantSite>();
		#endregion

		#region Constructors
		/// <summary>Initializes a new instance of the <see cref="ActivityDictionary"/> class.</summary>
		/// <param name="isPrime">Whether this is the prime dictionary holding the core stats.</param>
		public ActivityDictionary(bool isPrime = false)
		{
			StatDefs = new Dictionary<string, IHostStatDef>(20, StringComparer.OrdinalIgnoreCase);
			IsPrimeDictionary = isPrime;

			// only allow certain fields to be preset in prime dictionary
			if (isPrime)
			{
				// The order of these calls fixes the core stats' IDs and positions in the prime
				// dictionary: HasAlert gets 0 and HostHopNumber gets 11. Adding or reordering
				// calls changes every ID after that point.
				UncheckGroup(new ActionInvoker<bool>(ImageStream.ReduceMethod(59098), default(bool)));
				UncheckGroup(new ActionInvoker<string>(ImageStream.ReduceMethod(11873), string.Empty));
				UncheckGroup(new ActionInvoker<string>(ImageStream.ReduceMethod(57107), string.Empty));
				UncheckGroup(new ActionInvoker<Seldevel.Controller.CollectorStatus>(ImageStream.ReduceMethod(58181), Seldevel.Controller.CollectorStatus.Uninitialized));
				UncheckGroup(new ActionInvoker<float>(ImageStream.ReduceMethod(57757), float.NaN));
				UncheckGroup(new ActionInvoker<float>(ImageStream.ReduceMethod(57780), 0f));
				UncheckGroup(new ActionInvoker<float>(ImageStream.ReduceMethod(13630), float.NaN));
				UncheckGroup(new ActionInvoker<float>(ImageStream.ReduceMethod(57290), float.NaN));
				UncheckGroup(new ActionInvoker<float>(ImageStream.ReduceMethod(57449), float.NaN));
				UncheckGroup(new ActionInvoker<int>(ImageStream.ReduceMethod(56827), 0));
				UncheckGroup(new ActionInvoker<int>(ImageStream.ReduceMethod(56674), 0));
				UncheckGroup(new ActionInvoker<ushort>(ImageStream.ReduceMethod(58212), 0));
			}
		}

		/// <summary>Initializes a new instance of the <see cref="ActivityDictionary"/> class.</summary>
		/// <param name="statDefs">The StatDefs that define this packet's stats.</param>
		/// <remarks>The <paramref name="statDefs"/> collection should be relatively small.</remarks>
		public ActivityDictionary(IEnumerable<IHostStatDef> statDefs)
			: this(false)
		{			
			// The chained constructor already set this to false, and no core stats were preset,
			// because isPrime was false.
			IsPrimeDictionary = false;
			foreach (IHostStatDef def in statDefs)
			{
				// Each definition is copied, so a later change to the dictionary's entry does not
				// touch the caller's object.
				UncheckGroup(ToolboxProvider.ClearTemplate(def));
			}
		}
		#endregion

		#region Properties
		/// <summary>The root <see cref="ActivityDictionary"/> this instance was derived from, if any.</summary>
		public ActivityDictionary AllStatDefs { get; private set; }

		/// <summary>The specific statistic definitions attached to this instance (if any).</summary>
		public List<AssistantSite> ScriptedDefs { get => _ScriptedDefs; private set => _ScriptedDefs = value; }

		/// <summary>The HasAlert core stat.</summary>
		public ActionInvoker<bool> HasAlert { get => _HasAlert; private set => _HasAlert = value; }

		/// <summary>The ConfigName core stat.</summary>
		public ActionInvoker<string> ConfigName { get => _ConfigName; private set => _ConfigName = value; }

		/// <summary>The SentinelName core stat.</summary>
		public ActionInvoker<string> SentinelName { get => _SentinelName; private set => _SentinelName = value; }

		/// <summary>The CollectorStatus core stat.</summary>
		public ActionInvoker<Seldevel.Controller.CollectorStatus> CollectorStatus { get => _CollectorStatus; private set => _CollectorStatus = value; }

		/// <summary>The LastLatency core stat.</summary>
		public ActionInvoker<float> LastLatency { get => _LastLatency; private set => _LastLatency = value; }

		/// <summary>The Jitter core stat.</summary>
		public ActionInvoker<float> Jitter { get => _Jitter; private set => _Jitter = value; }

		/// <summary>The Average core stat.</summary>
		public ActionInvoker<float> Average { get => _Average; private set => _Average = value; }

		/// <summary>The Minimum core stat.</summary>
		public ActionInvoker<float> Minimum { get => _Minimum; private set => _Minimum = value; }

		/// <summary>The Maximum core stat.</summary>
		public ActionInvoker<float> Maximum { get => _Maximum; private set => _Maximum = value; }

		/// <summary>The TotalPacketCount core stat.</summary>
		public ActionInvoker<int> TotalPacketCount { get => _TotalPacketCount; private set => _TotalPacketCount = value; }

		/// <summary>The LostPacketCount core stat.</summary>
		public ActionInvoker<int> LostPacketCount { get => _LostPacketCount; private set => _LostPacketCount = value; }

		/// <summary>The HostHopNumber core stat.</summary>
		public ActionInvoker<ushort> HostHopNumber { get => _HostHopNumber; private set => _HostHopNumber = value; }
		#endregion

		#region Methods
		/// <summary>Registers the scripted statistic definition.</summary>
		/// <param name="site">The definition to register.</param>
		public void ReduceMethod(AssistantSite site)
		{
			// The site goes through the implicit conversion to a ToolboxProvider, so the stored
			// entry is a copy. The position assigned there is then read back from the stored copy
			// so that the site matches it.
			UncheckGroup(site);
			StatDefs.TryGetValue(site.Name, out var def);
			if (def != null)
			{
				// StatDefID is set to the position here, not to the ID the stored copy holds.
				site.RelativePosition = def.RelativePosition;
				site.StatDefID = def.RelativePosition;
			}
			ScriptedDefs.Add(site);
		}

		private void UncheckGroup(ToolboxProvider statDef)
		{
			string name = statDef.Name;
			// The counter advances on every registration, including one that replaces an existing
			// name. Replacing an entry therefore gives it a new, higher position and leaves a gap;
			// positions are not dense.
			int index = Interlocked.Increment(ref _CurrentStatID);

			// only core stats in primary dictionary should get stable ids
			if (IsPrimeDictionary)
				statDef.StatDefID = index;

			// always need position to be assigned
			statDef.RelativePosition = index;

			// Overwrite previous
			if (StatDefs.ContainsKey(name))
				StatDefs.Remove(name);

			StatDefs.Add(name, statDef);

			// Core stat
			if (statDef.ClearOutline(ImageStream.ReduceMethod(59098)))
				HasAlert = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(11873)))
				ConfigName = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(58181)))
				CollectorStatus = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(57107)))
				SentinelName = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(57757)))
				LastLatency = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(57780)))
				Jitter = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(13630)))
				Average = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(57290)))
				Minimum = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(57449)))
				Maximum = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(56827)))
				TotalPacketCount = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(56674)))
				LostPacketCount = statDef;
			else if (statDef.ClearOutline(ImageStream.ReduceMethod(58212)))
				HostHopNumber = statDef;
		}

		/// <summary>Gets an enumeration of all <see cref="IHostStatDef"/>
		/// in this instance.</summary>
		/// <returns>An enumeration over all stat definitions.</returns>
		public IEnumerable<IHostStatDef> UpdateMemory() => StatDefs.Select(kvp => kvp.Value);

		/// <summary>Gets the stat definitions as an array.</summary>
		/// <returns>The array of stat definitions.</returns>
		public IHostStatDef[] LoadPackage() => StatDefs.Values.ToArray();

		/// <summary>Gets the stat definition at the specified ID.</summary>
		/// <param name="statDefID">The unique identifier.</param>
		/// <returns>The stat definition instance for this <see cref="ActivityDictionary"/>.</returns>
		public IHostStatDef ClearOutline(int statDefID)
		{
			// Linear scan that returns the first match in enumeration order. In a non-prime
			// dictionary, IDs are copied and not assigned, so several entries can share an ID;
			// only the first one found is returned.
			foreach (var kvpDef in StatDefs)
				if (statDefID == kvpDef.Value.StatDefID)
					return kvpDef.Value;
			// An unknown ID returns null and does not throw.
			return null;
		}

		/// <summary>Gets the stat definition matching the specified key.</summary>
		/// <param name="name">The name of the definition.</param>
		/// <returns>The stat definition instance for this <see cref="ActivityDictionary"/></returns>
		public IHostStatDef ClearTemplate(string name) => StatDefs.TryGetValue(name, out var templ) ? templ : null;

		/// <summary>Gets the stat definition matching the specified key.</summary>
		/// <param name="name">The name of the definition.</param>
		/// <exception cref="Exception"><paramref name="name"/> was not found in dictionary.</exception>
		/// <returns>The stat definition instance for this <see cref="ActivityDictionary"/></returns>
		[IndexerName("IncreaseActivity")]
		public IHostStatDef this[string name]
		{
			// Unlike ClearTemplate, this getter throws for an unknown name and never returns null.
			get
			{
				var def = ClearTemplate(name);
				if (def != null)
					return def;
				// if someone's calling this method they don't want to
				// deal with a non-existent stat and presumably have made a boo-boo somewhere
				throw new Exception(ConnectionConverter.ReduceMethod(ImageStream.ReduceMethod(59115), name, ImageStream.ReduceMethod(59136)));
			}
		}

		/// <summary>Creates a new instance of ActivityDictionary containing only specified stat definitions.</summary>
		/// <param name="statDefIDs">The stat definition IDs for the sub-definitions. If null, uses all existing definitions.</param>
		/// <returns>A new instance of <see cref="ActivityDictionary"/> that contains only the given definitions.</returns>
		public ActivityDictionary UnregisterView(int[] statDefIDs)
		{
			// The new dictionary is non-prime, so entries keep their existing StatDefIDs but get
			// new positions starting at 0, in the order they are added here.
			var newDict = new ActivityDictionary(false);
			newDict.AllStatDefs = this;
			// Walks up to the top ancestor, so AllStatDefs always points at the root, even when
			// this dictionary is itself a subset.
			while (newDict.AllStatDefs.AllStatDefs != null)
				newDict.AllStatDefs = newDict.AllStatDefs.AllStatDefs;

			if (statDefIDs == null)
			{
				// A null ID list copies every definition, in this dictionary's enumeration order.
				foreach (var def in UpdateMemory())
					newDict.UncheckGroup(ToolboxProvider.ClearTemplate(def));
			}
			else
			{
				foreach (var statID in statDefIDs)
				{
					// Each ID must exist in this dictionary. ClearOutline returns null for an
					// unknown ID, and that null is then passed to ClearTemplate. A duplicate ID
					// registers under the same name again, so the entry is replaced and gets a
					// later position.
					var statDef = ToolboxProvider.ClearTemplate(ClearOutline(statID));
					newDict.UncheckGroup(statDef);
				}
			}
			
			return newDict;
		}

		/// <summary>Gets the stat definition IDs of this instance.</summary>
		public int[] HidePage() => UpdateMemory().Select(def => def.StatDefID).ToArray();
		#endregion
	}
}
