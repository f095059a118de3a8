using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Seldevel.Model;

namespace IxdaRex;

/// <summary>
/// Holds the per-hop results of one trace. A slot stays null until that hop has a result.
/// </summary>
public class ClientTable
{
	public static int keywordsList = 63;

	private bool bek;

	private bool pathHandle;

	private ToolboxSettings[] bel;

	private ushort bem;

	private float ben;

	private bool userData;

	private PartitionEventArgs beo;

	private MenuList bep;

	private bool versionLength;

	private bool nodeMap;

	public ushort ReduceMethod
	{
		get
		{
			// Scans downward, so it returns the highest qualifying index that is not past
			// TargetPositioningHop. Returns 0 when no index qualifies.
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
			return bek;
		}
		set
		{
			bek = value;
		}
	}

	public bool UncheckGroup => (int)DeploymentTable.ReduceMethod(Results) == keywordsList + 1;

	public bool UpdateMemory
	{
		get
		{
			// When both the target hop and the probe result are set, only the hops below the
			// target must be filled. Otherwise every slot must be non-null. An empty array gives
			// true.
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
			return Results.All((ToolboxSettings ening) => ening != null);
		}
	}

	public int LoadPackage(IPAddress keywordsList)
	{
		return Results.Count((ToolboxSettings ening) => ening != null && ening.keywordsList.Equals(keywordsList));
	}

	public bool CreatedNewRoute
	{
		get
		{
			return pathHandle;
		}
		set
		{
			pathHandle = value;
		}
	}

	/// <summary>
	/// ushort.MaxValue is the "not set" marker that the constructor stores.
	/// </summary>
	public bool ClearOutline => TargetPositioningHop != ushort.MaxValue;

	/// <summary>
	/// NaN is the "not set" marker that the constructor stores.
	/// </summary>
	public bool ClearTemplate => !float.IsNaN(TargetProbeResult);

	public ToolboxSettings[] Results
	{
		get
		{
			return bel;
		}
		private set
		{
			bel = value;
		}
	}

	public OptionsToken IncreaseActivity => Trace.HostLatencies;

	public ushort TargetPositioningHop
	{
		get
		{
			return bem;
		}
		set
		{
			bem = value;
		}
	}

	public float TargetProbeResult
	{
		get
		{
			return ben;
		}
		set
		{
			ben = value;
		}
	}

	public bool ReportedFinalDestination
	{
		get
		{
			return userData;
		}
		set
		{
			userData = value;
		}
	}

	public PartitionEventArgs UnregisterView => Trace.ReduceMethod;

	public PartitionEventArgs MatchingRoute
	{
		get
		{
			return beo;
		}
		set
		{
			beo = value;
		}
	}

	public MenuList Trace
	{
		get
		{
			return bep;
		}
		private set
		{
			bep = value;
		}
	}

	public bool AddedToEntities
	{
		get
		{
			return versionLength;
		}
		set
		{
			versionLength = value;
		}
	}

	public bool DoingRouteDiscovery
	{
		get
		{
			return nodeMap;
		}
		private set
		{
			nodeMap = value;
		}
	}

	public ClientTable(MenuList keywordsList, PartitionEventArgs pathHandle, ushort userData, bool versionLength)
	{
		// The array length is taken from userData, and every slot starts as null.
		Results = new ToolboxSettings[userData];
		Trace = keywordsList;
		TargetProbeResult = float.NaN;
		MatchingRoute = pathHandle;
		TargetPositioningHop = ushort.MaxValue;
		DoingRouteDiscovery = versionLength;
	}

	public void HidePage(int keywordsList)
	{
		ToolboxSettings[] array = Results;
		Array.Resize(ref array, (int)DeploymentTable.ReduceMethod(Results) + keywordsList);
		Results = array;
	}

	public void TestDirectory(int keywordsList)
	{
		ToolboxSettings[] array = Results;
		// The new length is the index plus one, so index keywordsList can be addressed. If the
		// array shrinks, the higher hops are dropped.
		Array.Resize(ref array, keywordsList + 1);
		Results = array;
	}

	public void LoadBitmap()
	{
		IncreaseActivity.LoadPackage(UnregisterView.Hosts);
	}

	public List<AssistantDictionary> SplitClient(IPAddress keywordsList)
	{
		List<AssistantDictionary> list = new List<AssistantDictionary>();
		// Starts at 1, so slot 0 is never returned.
		for (ushort num = 1; num < DeploymentTable.ReduceMethod(Results); num++)
		{
			if (Results[num] != null && Results[num].keywordsList.Equals(keywordsList) && UnregisterView.Hosts.HasHostAtHop(num))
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
