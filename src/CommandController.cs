/*
 * Handles the dashboard's GET commands under /cmd. Each action maps an ID query value to a
 * session, a MenuItemToken from ClearTemplate, or, when the ID starts with
 * DirectoryType.SummaryIDPrefix, to a summary, a DialogToken from UnregisterView. It applies one
 * change and answers through registry.ClearOutline with the session, the summary or nulls. Host
 * actions first get the session for a host name, then its IHost through IncreaseActivity, and then
 * add or remove that host from a summary using the session's CollectorID and the host's HostID.
 * NewTarget and ResetTrace resolve the target with ResolveTarget, create a trace through
 * ReduceMethod and wrap its collector in a fresh MenuItemToken with default settings. Here
 * resources.keywordsList, keyed by SessionID, is changed only inside a lock on itself.
 */
using Seldevel;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The dashboard's data and commands under /cmd; WebStartup lists it as FunctionStack.
    /// </summary>
    [Route("cmd")]
    class FunctionStack : Controller
    {
        private readonly DirectoryType resources;
        /// <summary>
        /// Builds the response of every action except the EmptyResult case of UpdateParam.
        /// </summary>
        private readonly RegistryInfo registry;

        public FunctionStack(DirectoryType resources, RegistryInfo registry)
        {
            this.resources = resources;
            this.registry = registry;
        }

        // localhost:portNum/cmd?ID=string
        [Route("")]
        [HttpGet]
        public IActionResult Get([FromQuery(Name="ID")]string target)
        {
            // Both start as null, so an empty ID makes ClearOutline receive two nulls.
            MenuItemToken trace = null;
            DialogToken summary = null;
            if (!String.IsNullOrEmpty(target))
            {
                // The prefix alone decides between a summary and a session. NewSummary builds
                // summary IDs in this form, as SummaryIDPrefix followed by UniqueID.
                if (target.StartsWith(DirectoryType.SummaryIDPrefix))
                {
                    summary = resources.UnregisterView(target);
                }
                else
                {
                    trace = resources.ClearTemplate(target);
                }
            }
            return registry.ClearOutline(trace, summary, Request);
        }

        // localhost:portNum/cmd/newsummary?name=string&addhost=string
        [Route("newsummary")]
        [HttpGet]
        public IActionResult NewSummary([FromQuery(Name = "name")]string summaryName, [FromQuery(Name = "addhost")]string target)
        {
            // The summary name is passed unchanged to CreateNewSummary.
            var addHostName = summaryName;
            IHost addHost = null;
            MenuItemToken trace = null;
            // The host is added to the new summary only when a host name is given and
            // IncreaseActivity returns an IHost for it.
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.ClearTemplate(target);
                addHost = resources.IncreaseActivity(trace, target);
            }

            var newSummary = resources.ReduceMethod.CreateNewSummary(addHostName);
            if (addHost != null)
            {
                newSummary.AddHost(trace.CollectorID, addHost.HostID);
            }

            // The ID is rebuilt from the prefix and UniqueID, so the response carries the
            // DialogToken of the summary just created.
            return registry.ClearOutline(null, resources.UnregisterView(DirectoryType.SummaryIDPrefix + newSummary.UniqueID), Request);
        }

        // localhost:portNum/cmd/newtarget?target=string
        [Route("newtarget")]
        [HttpGet]
        public IActionResult NewTarget([FromQuery(Name = "target")]string target)
        {
            // ResolveTarget throws when DNS returns no address, so in that case no trace is
            // created.
            var ip = ResolveTarget(target, out string hostname);
            // The hostname is null when the target is an IP literal. The trace uses the engine's
            // default interval, and the returned ID is then used to fetch its collector.
            var addedTraceID = resources.ReduceMethod.CreateNewTrace(target, ip, hostname, null, resources.ReduceMethod.GetDefaultTraceInterval(), null, true);
            var collector = resources.ReduceMethod.GetCollectorByID(addedTraceID);
            // The PaneToken delegate runs each action at once and ignores the delay argument.
            var newControl = new MenuItemToken(resources.ReduceMethod, resources.Connection.LicenseService, DisplaySettings.GetDefaults(), GeneralSettings.GetDefaults(), resources.TargetColDefs.UpdateMemory(), new PaneToken((action, delay) => action()));
            newControl.CloneEmulator(collector, true);
            return registry.ClearOutline(newControl, null, Request);
        }

        // localhost:portNum/cmd/addhost?host=string&ID=string
        [HttpGet, Route("addhost")]
        public async Task<IActionResult> AddHost([FromQuery(Name = "host")]string target, [FromQuery(Name = "ID")] string targetID)
        {
            IHost selectedHost = null;
            MenuItemToken selectedTrace = null;
            if (!string.IsNullOrEmpty(target))
            {
                selectedTrace = resources.ClearTemplate(target);
                selectedHost = resources.IncreaseActivity(selectedTrace, target);
            }

            // The summary is fetched even without a host, so the response always names the summary
            // given by ID.
            DialogToken addTraceSummary = resources.UnregisterView(targetID);

            if (selectedHost != null)
            {
                var cloneTask = addTraceSummary.CloneNetwork(selectedTrace.CollectorID, selectedHost.HostID);

                // Awaiting makes the response wait until the task from CloneNetwork has completed.
                var cloneTrace = await cloneTask;
            }

            return registry.ClearOutline(null, addTraceSummary, Request);
        }


        // localhost:portNum/cmd/removefromsummary?host=string&ID=string
        [Route("removefromsummary")]
        [HttpGet]
        public IActionResult RemoveFromSummary([FromQuery(Name = "host")]string hostName, [FromQuery(Name = "ID")]string summaryID)
        {
            IHost removeHost = null;
            MenuItemToken removeTrace = null;
            if (!String.IsNullOrEmpty(hostName))
            {
                removeTrace = resources.ClearTemplate(hostName);
                removeHost = resources.IncreaseActivity(removeTrace, hostName);
            }
            DialogToken removeFromSummary = resources.UnregisterView(summaryID);
            if (removeHost != null)
            {
                // When ProcessPlugin returns null for this collector and host pair, EnablePlugin
                // is skipped and the summary stays as it was.
                DeploymentInvoker removeHostTarget = removeFromSummary.ProcessPlugin(removeTrace.CollectorID, removeHost.HostID);
                if (removeHostTarget != null)
                {
                    removeFromSummary.EnablePlugin(removeHostTarget);
                }
            }
            return registry.ClearOutline(null, removeFromSummary, Request);
        }

        // localhost:portNum/cmd/renamesummary?name=string&ID=string
        [Route("renamesummary")]
        [HttpGet]
        public IActionResult RenameSummary([FromQuery(Name = "name")]string summaryName, [FromQuery(Name = "ID")]string summaryID)
        {
            DialogToken summaryObj = resources.UnregisterView(summaryID);

            // The new name is set directly on the DialogToken, and the same object is returned in
            // the response.
            summaryObj.Name = summaryName;
            return registry.ClearOutline(null, summaryObj, Request);
        }

        // localhost:portNum/cmd/closesummary?ID=string
        [Route("closesummary")]
        [HttpGet]
        public IActionResult CloseSummary([FromQuery(Name = "ID")]string target)
        {
            DialogToken summaryObj = resources.UnregisterView(target);
            if (summaryObj != null)
            {
                // The summary is deleted by its UniqueID, and only when the ID resolved to one;
                // the response then carries neither a session nor a summary.
                resources.ReduceMethod.DeleteSummary(summaryObj.UniqueID);
            }
            return registry.ClearOutline(null, null, Request);
        }

        // localhost:portNum/cmd/stoptrace?ID=string
        [Route("stoptrace")]
        [HttpGet]
        public IActionResult StopTrace([FromQuery(Name = "ID")]string target)
        {
            MenuItemToken trace = null;
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.ClearTemplate(target);
                // Stop and resume differ only in the call made on the session: FindTemplate here,
                // RegisterOutline in ResumeTrace.
                trace.FindTemplate();
            }
            return registry.ClearOutline(trace, null, Request);
        }

        // localhost:portNum/cmd/resumetrace?ID=string
        [Route("resumetrace")]
        [HttpGet]
        public IActionResult ResumeTrace([FromQuery(Name = "ID")]string target)
        {
            MenuItemToken trace = null;
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.ClearTemplate(target);
                trace.RegisterOutline();
            }
            return registry.ClearOutline(trace, null, Request);
        }

        // localhost:portNum/cmd/resettrace?ID=string
        [Route("resettrace")]
        [HttpGet]
        public IActionResult ResetTrace([FromQuery(Name = "ID")]string target)
        {
            MenuItemToken trace = null;
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.ClearTemplate(target);
                // OriginalTarget is read before SplitAspect, so the replacement trace is created
                // for the same target.
                string targetToReset = trace.OriginalTarget;
                // SplitAspect(true) is the same call GetClose uses to end a session.
                trace.SplitAspect(true);
                trace = null;
                var ip = ResolveTarget(targetToReset, out string hostname);
                var addedTraceID = resources.ReduceMethod.CreateNewTrace(targetToReset, ip, hostname, null, resources.ReduceMethod.GetDefaultTraceInterval(), null, true);
                var collector = resources.ReduceMethod.GetCollectorByID(addedTraceID);
                trace = new MenuItemToken(resources.ReduceMethod, resources.Connection.LicenseService, DisplaySettings.GetDefaults(), GeneralSettings.GetDefaults(), resources.TargetColDefs.UpdateMemory(), new PaneToken((action, delay) => action()));
                trace.CloneEmulator(collector, true);
                // Storing the new session under its SessionID inside the lock keeps this write
                // from interleaving with other requests that lock keywordsList.
                lock (resources.keywordsList)
                {
                    resources.keywordsList[trace.SessionID] = trace;
                }
                return registry.ClearOutline(trace, null, Request);
            }

            return registry.ClearOutline(trace, null, Request);
        }

        // localhost:portNum/cmd/close?ID=string
        [Route("close")]
        [HttpGet]
        public IActionResult GetClose([FromQuery(Name = "ID")]string target)
        {
            if (!String.IsNullOrEmpty(target))
            {
                MenuItemToken trace = resources.ClearTemplate(target);
                lock (resources.keywordsList)
                {
                    // The session leaves keywordsList before SplitAspect(true) is called on it.
                    resources.keywordsList.Remove(trace.SessionID);
                }
                trace.SplitAspect(true);
            }
            return registry.ClearOutline(null, null, Request);
        }

        // localhost:portNum/cmd/updateParam?ID=string&...
        [Route("updateParam")]
        [HttpGet]
        public IActionResult UpdateParam([FromQuery(Name = "ID")]string target, 
            [FromQuery(Name = "FocusPeriod")] double? focusPeriod,
            [FromQuery(Name = "TimeGraphTime")] double? timegraphTime,
            [FromQuery(Name = "ConfigurationID")] string configurationID,
            [FromQuery(Name = "Interval")] double? interval,
            [FromQuery(Name = "TraceCount")] int? traceCount)
        {
            // An empty ID, or an ID that gives no session, ends with an EmptyResult.
            if (!String.IsNullOrEmpty(target))
            {
                if (target.StartsWith(DirectoryType.SummaryIDPrefix))
                {
                    DialogToken trace = resources.UnregisterView(target);
                    if (focusPeriod.HasValue)
                    {
                        // FocusPeriod is given in seconds, and 0 means the span since the oldest
                        // trace. For example, OldestTrace at 10:00 and a request at 10:05 give 5
                        // minutes.
                        if (!(focusPeriod == 0))
                        {
                            trace.sy.FocusPeriod = TimeSpan.FromSeconds((double)focusPeriod);
                        }
                        else
                        {
                            trace.sy.FocusPeriod = DateTime.Now - trace.sy.OldestTrace;
                        }
                    }
                    if (timegraphTime.HasValue)
                    {
                        // TimeGraphTime is in minutes and is applied to every view in the
                        // summary's collection; for example, 10 gives a ViewPeriod of 10 minutes.
                        foreach (var item in trace.TgvmCollection.GetAllViews())
                        {
                            item.ViewPeriod = TimeSpan.FromMinutes((double)timegraphTime);
                        }
                    }
                    return registry.ClearOutline(null, trace, Request);
                }
                else
                {
                    MenuItemToken trace = resources.ClearTemplate(target);
                    if (trace != null)
                    {
                        if (!string.IsNullOrEmpty(configurationID))
                        {
                            trace.UncheckGroup(configurationID);
                        }
                        if (interval.HasValue)
                        {
                            // Interval is taken in seconds, so Interval=2.5 passes 2.5 seconds to
                            // LoadPackage.
                            trace.LoadPackage(TimeSpan.FromSeconds((double)interval));
                        }
                        if (focusPeriod.HasValue)
                        {
                            // Both sy and sv are set, because PcitureDictionary.Get copies
                            // sv.FocusPeriod over the view state's FocusPeriod before drawing a
                            // session.
                            trace.sy.FocusPeriod = TimeSpan.FromSeconds((double)focusPeriod);
                            trace.sv.FocusPeriod = TimeSpan.FromSeconds((double)focusPeriod);
                        }
                        if (timegraphTime.HasValue)
                        {
                            trace.sy.TimeGraphPeriod = TimeSpan.FromMinutes((double)timegraphTime);
                        }
                        return registry.ClearOutline(trace, null, Request);
                    }
                }
            }
            return new EmptyResult();
        }

        /// <summary>
        /// The target is an IP address or a host name; a name gives the first address DNS returns
        /// for it, and is passed on as the host name.
        /// </summary>
        private static IPAddress ResolveTarget(string target, out string hostname)
        {
            hostname = null;
            if (IPAddress.TryParse(target, out IPAddress ip))
            {
                return ip;
            }
            hostname = target;
            // FirstOrDefault takes whichever address DNS lists first.
            ip = Dns.GetHostAddresses(target).FirstOrDefault();
            if (ip == null)
            {
                // The exception's message is the target, and it propagates out of the calling
                // action.
                throw new Exception(target);
            }
            return ip;
        }
    }
}
