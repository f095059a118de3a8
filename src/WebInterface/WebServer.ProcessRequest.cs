/*
 * Reads optional query-string parameters from a web request and applies them as view settings:
 * column widths and visibility, time-graph period, trace interval and sort column. Column settings
 * go to the summary's columns when a summary is given, otherwise to the target's.
 */
using Nancy;
using Nancy.Responses;
using IxdaRex;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace WebInterface
{
	public static partial class WebServer
	{
		public static void ProcessRequest(ImageScope target, NetworkSet summary, Request request)
		{
			if (request.Query["setcolwidth"] != null)
			{
				ActionConverter cols = (summary == null) ? target.ColDefs : summary.ColDefs;
				for (int i = 0; i < cols.Count; i++)
				{
					// Query keys are 1-based, so colwidth1 sets column 0; unparsable values and
					// missing keys leave columns unchanged.
					if (request.Query["colwidth" + (i + 1)] != null)
					{
						float width;
						if (float.TryParse(request.Query["colwidth" + (i + 1)], out width))
							cols[i].EnableContext = width;
					}
				}
			}
			if (request.Query["setcolvisible"] != null)
			{
				ActionConverter cols = (summary == null) ? target.ColDefs : summary.ColDefs;
				for (int i = 0; i < cols.Count; i++)
				{
					if (request.Query["colvisible" + (i + 1)] != null)
					{
						bool visible;
						if (bool.TryParse(request.Query["colvisible" + (i + 1)], out visible))
							cols[i].Visible = visible;
					}
				}
			}
			if (request.Query["TimeGraphTime"])
			{
				int min;
				// The value is in minutes, so TimeGraphTime=15 gives a 15-minute period; the
				// target is used when present, otherwise the summary.
				if (int.TryParse(request.Query["TimeGraphTime"], out min))
				{
					if (target != null)
						target.ahb.TimeGraphPeriod = TimeSpan.FromMinutes(min);
					else
						summary.ahb.TimeGraphPeriod = TimeSpan.FromMinutes(min);
				}
			}
			if (request.Query["Interval"] != null && target != null)
			{
				int ms;
				// Interval is in milliseconds and applies only to a target, so 500 becomes a
				// half-second span.
				if (int.TryParse(request.Query["Interval"], out ms))
				{
					TimeSpan span = TimeSpan.FromMilliseconds(ms);
					target.SetTraceInterval(span);
				}
			}
			if (request.Query["setsortcol"] != null && summary != null)
			{
				var info = new
				{
					sortInfo = (string)request.Query["setsortcol"]
				};
				// The column is matched by ProviderName; with no match nothing changes.
				var column = summary.ColDefs.FirstOrDefault(x => x.ProviderName == info.sortInfo);
				if (column != null)
					summary.Disable(column, true);
			}
		}
	}
}
