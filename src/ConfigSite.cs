/*
 * Combines the progress of several child ProgressInfo objects into one total. UncheckGroup sets
 * the total, and UpdateMemory registers each child and hooks its events. Every change recomputes
 * the sums under a lock on the child list. When the last registered child completes, the total is
 * cleared and marked complete outside the lock.
 */
using System;
using System.Collections.Generic;
using Seldevel.Model;

namespace IxdaRex;

internal class ConfigSite
{
	private static long PrinterConverterGuard = TimeSpan.FromMilliseconds(100.0).Ticks;

	private ProgressInfo bev;

	private float bew;

	private const float pathHandle = 0.01f;

	private long bey;

	private List<ProgressInfo> keywordsList = new List<ProgressInfo>();

	public List<ProgressInfo> ProgressInfos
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

	public ProgressInfo TotalProgressInfo
	{
		get
		{
			return bev;
		}
		private set
		{
			bev = value;
		}
	}

	/// <summary>
	/// True while an aggregation runs (its total progress is set).
	/// </summary>
	public bool ReduceMethod => TotalProgressInfo != null;

	/// <summary>
	/// Forgets the aggregations, ready for the next one.
	/// </summary>
	public void Reset()
	{
		lock (ProgressInfos)
		{
			ProgressInfos.Clear();
			TotalProgressInfo = null;
		}
	}

	public void UncheckGroup(ProgressInfo keywordsList)
	{
		TotalProgressInfo = keywordsList;
	}

	public void UpdateMemory(ProgressInfo keywordsList)
	{
		lock (ProgressInfos)
		{
			ProgressInfos.Add(keywordsList);
		}
		// The handler is kept in a variable so that the completion handler can detach it again.
		TextFileStack progressChanged = delegate
		{
			LoadPackage(keywordsList);
		};
		keywordsList.ProgressChanged += progressChanged;
		keywordsList.CurrentOperationsCompleted += delegate
		{
			keywordsList.ProgressChanged -= progressChanged;
			ProgressInfo totalProgress = null;
			lock (ProgressInfos)
			{
				_ = ProgressInfos.Remove(keywordsList);
				LoadPackage(keywordsList);
				if (ProgressInfos.Count == 0)
				{
					// The total is taken out under the lock but completed after leaving it, so
					// SetCurrentOperationCompleted runs without the lock held.
					totalProgress = TotalProgressInfo;
					TotalProgressInfo = null;
				}
			}
			totalProgress?.SetCurrentOperationCompleted();
		};
	}

	private void LoadPackage(ProgressInfo keywordsList)
	{
		string text = null;
		float num = 0f;
		ProgressInfo total = null;
		lock (ProgressInfos)
		{
			if (TotalProgressInfo == null)
			{
				return;
			}
			TotalProgressInfo.TotalOperations = 0f;
			TotalProgressInfo.CompletedOperations = 0f;
			foreach (ProgressInfo progressInfo in ProgressInfos)
			{
				TotalProgressInfo.TotalOperations += progressInfo.TotalOperations;
				TotalProgressInfo.CompletedOperations += progressInfo.CompletedOperations;
			}
			// If TotalOperations is 0, the fraction is NaN, which fails the test below, so nothing
			// is reported.
			num = TotalProgressInfo.CompletedOperations / TotalProgressInfo.TotalOperations;
			// A report goes out only when the fraction has moved by at least 0.01 and at least
			// PrinterConverterGuard ticks (100 ms) have passed by MethodSet.ReduceMethod since the
			// last report. With 30 of 120 done, this sends 25 and the text "30 / 120".
			if (Math.Abs(bew - num) >= 0.01f)
			{
				long num2 = MethodSet.ReduceMethod();
				if (num2 - bey >= PrinterConverterGuard)
				{
					bey = num2;
					bew = num;
					text = $"{TotalProgressInfo.CompletedOperations} / {TotalProgressInfo.TotalOperations}";
					total = TotalProgressInfo;
				}
			}
		}
		if (text != null)
		{
			total.UpdateProgress(num * 100f, text);
		}
	}
}
