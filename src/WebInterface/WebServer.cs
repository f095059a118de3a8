/*
 * Converts a monitored target into a dynamic JObject whose property names form the JSON API shape,
 * reading its session, host, status, timing and graph settings. The one static method keeps no
 * state of its own.
 */
using System;
using System.Dynamic;
using System.IO.Compression;
using System.IO.Pipes;
using System.Net;
using WebInterface.Resources;
using NGraphics;
using Nancy;
using IxdaRex;
using Seldevel.Controller;
using Newtonsoft.Json.Linq;
using Seldevel.Controller.Maps;
using Seldevel.Controller.Targets;
using Seldevel.Controller.View;
using Seldevel.Controller.View.Graph;
using Seldevel.Model.Constants;
using Seldevel.Model.Doc;
using Seldevel.Model.Services;
using System.ServiceProcess;

namespace WebInterface
{
    public static partial class WebServer
    {
        #region Json

        /// <summary> Convert <see cref="ImageScope"/> into Json API compatible object. 
        /// </summary>
        public static JObject TargetToJson(ImageScope target)
        {
            dynamic result = new JObject();
            // The session GUID goes through SessionFromGuid, and the same value later prefixes
            // FinalDestinationID, joined with "_h_" and the host ID.
            result.UniqueID = SessionFromGuid(target.SessionID);
            result.TargetDescription = target.OriginalTarget;
            result.TargetIPAddress = target.TargetHost.IPAddress.ToString();
            result.TargetDNSName = target.TargetHost.HostName;
            // Both flags are false for any status other than Running or Uninitialized.
            result.IsRunning = target.Status == CollectorStatus.Running;
            result.IsNew = target.Status == CollectorStatus.Uninitialized;
            // The int cast truncates to whole milliseconds, so 1.9 ms becomes 1.
            result.TraceInterval = (int)target.RebuildMenu().TotalMilliseconds; //ms
            result.ConfigurationID = target.PublishProject();

            //focus
            result.StartFocusSample = target.TimeSettings.FocusLeftTime;
            result.EndFocusSample = target.TimeSettings.FocusRightTime;
            // Unlike the trace interval, FocusPeriod keeps fractional seconds.
            result.FocusPeriod = target.TimeSettings.FocusPeriod.TotalSeconds;

            //timeline configuration
            result.TraceCount = 0;
            // TraceCount and SamplesToInclude are set to zero whatever the target holds.
            result.SamplesToInclude = 0;

            result.FinalDestinationID = SessionFromGuid(target.SessionID) + "_h_" + target.TargetHost.HostID;
            result.TimeGraphTime = target.TimeSettings.TimeGraphPeriod.TotalMinutes; //min
            result.WarningSpeed = target.GraphSettings.LatencyLevelWarn;
            result.BadSpeed = target.GraphSettings.LatencyLevelCritical;
            result.GraphScale = target.GraphSettings.ScaleSampleTimesMS;

            // A scale of zero is replaced by the trace graph view model's maximum route latency,
            // and any other value is kept.
            if ((result.GraphScale) == 0 )
            {
                result.GraphScale = target.TraceGraphViewModel.MaxRouteLatency;
            }

            return result;
        }
        #endregion
    }
}
