/*
 * Keeps one result slot per hop of a route trace, each slot holding a responding address and a
 * float value, and answers questions about those slots. The constructor sizes the array from the
 * hop count and marks the target hop and probe result as unknown with ushort.MaxValue and NaN.
 * ClearOutline and ClearTemplate test those markers, and UpdateMemory and ReduceMethod use them to
 * limit which hops count. HidePage and TestDirectory resize the array, and SplitClient maps
 * matching hops to hosts on the trace's route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Seldevel.Model;

namespace IxdaRex;

public class ClientTable
{
	public static int keywordsList = 63;

	private bool packetsWereRefused;

	private bool createdNewRoute;

	private ToolboxSettings[] results;

	private ushort targetPositioningHop;

	private float targetProbeResult;

	private bool reportedFinalDestination;

	private PartitionEventArgs matchingRoute;

	private MenuList trace;

	private bool addedToEntities;

	private bool doingRouteDiscovery;

	public ushort ReduceMethod
	{
		get
		{
			// Walks down from the highest index and returns the first hop that has a result, whose
			// edx fails NetworkSet.UpdateMemory, and whose index is no greater than
			// TargetPositioningHop. With no target set that limit is 65535, so only the other two
			// tests apply. A result of 0 means nothing qualified, which looks the same as a match
			// at hop 0.
			for (int num = (int)DeploymentTable.ReduceMethod(Results) - 1; num >= 0; num--)
			{
				if (Results[num] != null && !NetworkSet.UpdateMemory(Results[num].edx) && num <= TargetPositioningHop)
				{
					return (ushort)num;
				}
			}
			return 0;
		}
	}

	public bool PacketsWereRefused
	{
		get
		{
			return packetsWereRefused;
		}
		set
		{
			packetsWereRefused = value;
		}
	}

	/// <summary>
	/// With keywordsList at 63, this is true only when the count for Results is 64.
	/// </summary>
	public bool UncheckGroup => (int)DeploymentTable.ReduceMethod(Results) == keywordsList + 1;

	public bool UpdateMemory
	{
		get
		{
			// When both the target hop and the probe result are known, only hops below the target
			// must be filled; for target 5 that is slots 0 to 4. Otherwise every slot must be
			// non-null, and an empty array counts as complete.
			if (ClearOutline && ClearTemplate)
			{
				for (int i = 0; i < TargetPositioningHop; i++)
				{
					if (Results[i] == null)
					{
						return false;
					}
				}
				return true;
			}
			return Results.All((ToolboxSettings result) => result != null);
		}
	}

	public int LoadPackage(IPAddress address)
	{
		return Results.Count((ToolboxSettings result) => result != null && result.keywordsList.Equals(address));
	}

	public bool CreatedNewRoute
	{
		get
		{
			return createdNewRoute;
		}
		set
		{
			createdNewRoute = value;
		}
	}

	/// <summary>
	/// The constructor stores ushort.MaxValue here and NaN in TargetProbeResult as "not known yet"
	/// markers, which these two tests read.
	/// </summary>
	public bool ClearOutline => TargetPositioningHop != ushort.MaxValue;

	public bool ClearTemplate => !float.IsNaN(TargetProbeResult);

	public ToolboxSettings[] Results
	{
		get
		{
			return results;
		}
		private set
		{
			results = value;
		}
	}

	public OptionsToken IncreaseActivity => Trace.HostLatencies;

	public ushort TargetPositioningHop
	{
		get
		{
			return targetPositioningHop;
		}
		set
		{
			targetPositioningHop = value;
		}
	}

	public float TargetProbeResult
	{
		get
		{
			return targetProbeResult;
		}
		set
		{
			targetProbeResult = value;
		}
	}

	public bool ReportedFinalDestination
	{
		get
		{
			return reportedFinalDestination;
		}
		set
		{
			reportedFinalDestination = value;
		}
	}

	public PartitionEventArgs UnregisterView => Trace.ReduceMethod;

	public PartitionEventArgs MatchingRoute
	{
		get
		{
			return matchingRoute;
		}
		set
		{
			matchingRoute = value;
		}
	}

	public MenuList Trace
	{
		get
		{
			return trace;
		}
		private set
		{
			trace = value;
		}
	}

	public bool AddedToEntities
	{
		get
		{
			return addedToEntities;
		}
		set
		{
			addedToEntities = value;
		}
	}

	public bool DoingRouteDiscovery
	{
		get
		{
			return doingRouteDiscovery;
		}
		private set
		{
			doingRouteDiscovery = value;
		}
	}

	public ClientTable(MenuList trace, PartitionEventArgs matchingRoute, ushort hopCount, bool doingRouteDiscovery)
	{
		// The array length is taken from hopCount, and every slot starts as null.
		Results = new ToolboxSettings[hopCount];
		Trace = trace;
		TargetProbeResult = float.NaN;
		MatchingRoute = matchingRoute;
		TargetPositioningHop = ushort.MaxValue;
		DoingRouteDiscovery = doingRouteDiscovery;
	}

	public void HidePage(int extraHops)
	{
		ToolboxSettings[] array = Results;
		// The new length is the count plus extraHops, so a count of 30 and extraHops 5 gives 35
		// slots, and any added slots start as null.
		Array.Resize(ref array, (int)DeploymentTable.ReduceMethod(Results) + extraHops);
		Results = array;
	}

	public void TestDirectory(int targetHop)
	{
		ToolboxSettings[] array = Results;
		// The new length is the index plus one, so index targetHop can be addressed. If the
		// array shrinks, the higher hops are dropped.
		Array.Resize(ref array, targetHop + 1);
		Results = array;
	}

	public void LoadBitmap()
	{
		IncreaseActivity.LoadPackage(UnregisterView.Hosts);
	}

	public List<AssistantDictionary> SplitClient(IPAddress address)
	{
		List<AssistantDictionary> list = new List<AssistantDictionary>();
		// Hop 0 is skipped. A hop is added only when its address matches and the route has a host
		// at that hop.
		for (ushort num = 1; num < DeploymentTable.ReduceMethod(Results); num++)
		{
			if (Results[num] != null && Results[num].keywordsList.Equals(address) && UnregisterView.Hosts.HasHostAtHop(num))
			{
				list.Add(UnregisterView.Hosts[num]);
			}
		}
		return list;
	}

	public class ToolboxSettings
	{
		public IPAddress keywordsList;

		public float edx;
	}
}
