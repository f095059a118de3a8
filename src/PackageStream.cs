/*
 * Caches Group items for one view session and host, keyed by timestamp in a sorted list, and keeps
 * them within the last requested time window. ReduceMethod merges new groups and records the
 * window, and UpdateMemory then trims entries outside it from both ends. UncheckGroup returns the
 * entries that a range selects. Each call locks the instance and refreshes LastUsedTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex;

internal class PackageStream
{
	private DateTime keywordsList;

	private DateTime pathHandle;

	private string bes;

	private TimeSpan bet;

	private AssistantDictionary beu;

	private SortedList<DateTime, Group> ber = new SortedList<DateTime, Group>();

	private DateTime userData = DateTime.UtcNow;

	public DateTime LastRequestedStartTime
	{
		get
		{
			return keywordsList;
		}
		private set
		{
			keywordsList = value;
		}
	}

	public DateTime LastRequestedEndTime
	{
		get
		{
			return pathHandle;
		}
		private set
		{
			pathHandle = value;
		}
	}

	public string ViewSessionID
	{
		get
		{
			return bes;
		}
		private set
		{
			bes = value;
		}
	}

	public TimeSpan BucketSize
	{
		get
		{
			return bet;
		}
		private set
		{
			bet = value;
		}
	}

	public AssistantDictionary Host
	{
		get
		{
			return beu;
		}
		private set
		{
			beu = value;
		}
	}

	public DateTime LastUsedTime
	{
		get
		{
			return userData;
		}
		private set
		{
			userData = value;
		}
	}

	public PackageStream(string keywordsList, AssistantDictionary pathHandle, TimeSpan userData)
	{
		ViewSessionID = keywordsList;
		Host = pathHandle;
		BucketSize = userData;
	}

	public void ReduceMethod(DateTime keywordsList, DateTime pathHandle, IEnumerable<Group> userData = null)
	{
		lock (this)
		{
			LastUsedTime = DateTime.UtcNow;
			if (userData != null)
			{
				foreach (Group item in userData)
				{
					// The indexer replaces any group that has the same timestamp, so the last one
					// given wins.
					ber[item.Timestamp] = item;
				}
			}
			LastRequestedStartTime = keywordsList;
			LastRequestedEndTime = pathHandle;
			UpdateMemory();
		}
	}

	public List<Group> UncheckGroup(DateTime keywordsList, DateTime pathHandle)
	{
		lock (this)
		{
			LastUsedTime = DateTime.UtcNow;
			return (from kv in ber
				where BuilderSite.ReduceMethod(kv.Key, keywordsList) && DialogEventArgs.ReduceMethod(kv.Key, pathHandle)
				select kv.Value).ToList();
		}
	}

	public void UpdateMemory()
	{
		lock (this)
		{
			// Because the list is sorted, index 0 holds the earliest key and the last index the
			// newest. Each loop stops at the first entry that fails its test.
			while (ber.Count > 0 && DiskSerializer.ReduceMethod(ber.Keys[0], LastRequestedStartTime))
			{
				ber.RemoveAt(0);
			}
			while (ber.Count > 0 && PcitureContext.ReduceMethod(ber.Keys.Last(), LastRequestedEndTime))
			{
				ber.RemoveAt(ber.Count - 1);
			}
		}
	}
}
