/*
 * Builds the JSON object the web interface receives for one network summary, covering its name,
 * time-graph period and focus window, host count, scale, PublishProject result and latency
 * thresholds. It writes default display settings back onto the summary when none are set, so the
 * call can change its argument.
 */
using Nancy.Bootstrapper;
using Nancy.TinyIoc;
using Nancy.Cookies;
using Nancy.Cryptography;
using Nancy;
using IxdaRex;
using IxdaRex.Settings;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Nancy.Security;

namespace WebInterface{
  public static partial class WebServer
    {

  public static JObject SummaryToJson(NetworkSet summary)
        {
            dynamic obj = new JObject();
            obj.SummaryName = summary.Name;
            // The all-targets summary reports CanClose false, and every other summary reports
            // true.
            obj.CanClose = !summary.IsAllTargets;
            // TimeGraphTime is in minutes but FocusPeriod below is in seconds, so a 90-second span
            // gives 1.5 here and 90 there.
            obj.TimeGraphTime = summary.TimeGraph.TimeGraphPeriod.TotalMinutes;
            obj.UniqueID = "SUM-" + SessionFromGuid(summary.UniqueID);
            // A summary without items gets no StartFocusTime or EndFocusTime keys.
            if (summary.HasItems)
            {
                obj.StartFocusTime = summary.TimeGraph.FocusLeftTime;
                obj.EndFocusTime = summary.TimeGraph.FocusRightTime;
            }
            obj.FocusPeriod = summary.TimeGraph.FocusPeriod.TotalSeconds;
            obj.HostCount = summary.SelectCommand().Count();
            obj.GraphScale = summary.GraphScale;
            obj.ConfigurationID = summary.PublishProject();
            // The defaults are stored on the summary, so later calls reuse them.
            if (summary.DisplaySettings == null)
                summary.DisplaySettings = Seldevel.Settings.DisplaySettings.GetDefaults();
            obj.WarningSpeed = summary.DisplaySettings.LatencyLevelWarn;
            obj.BadSpeed = summary.DisplaySettings.LatencyLevelCritical;
            return obj;
        }
    }
}
