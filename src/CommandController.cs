using Seldevel;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    [Route("cmd")]
    class CommandController : Controller
    {
        private readonly DirectoryType resources;
        private readonly RegistryInfo registry;

        public CommandController(DirectoryType resources, RegistryInfo registry)
        {
            this.resources = resources;
            this.registry = registry;
        }

        // localhost:portNum/cmd?ID=string
        [Route("")]
        [HttpGet]
        public IActionResult Get([FromQuery(Name="ID")]string target)
        {
            DisplaySessionContext trace = null;
            TraceSummary summary = null;
            if (!String.IsNullOrEmpty(target))
            {
                if (target.StartsWith(StringResources.SummaryIDPrefix))
                {
                    summary = resources.FindTgvmCollection(target);
                }
                else
                {
                    trace = resources.FindSessionContext(target);
                }
            }
            return registry.Traces(trace, summary, Request);
        }

        // localhost:portNum/cmd/newsummary?name=string&addhost=string
        [Route("newsummary")]
        [HttpGet]
        public IActionResult NewSummary([FromQuery(Name = "name")]string summaryName, [FromQuery(Name = "addhost")]string target)
        {
            var addHostName = summaryName;
            IHost addHost = null;
            DisplaySessionContext trace = null;
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.FindSessionContext(target);
                addHost = resources.FindTargetHost(trace, target);
            }

            var newSummary = resources.PlotterService.CreateNewSummary(addHostName);
            if (addHost != null)
            {
                newSummary.AddHost(trace.CollectorID, addHost.HostID);
            }

            return registry.Traces(null, resources.FindTgvmCollection(StringResources.SummaryIDPrefix + newSummary.UniqueID), Request);
        }

        // localhost:portNum/cmd/newtarget?target=string
        [Route("newtarget")]
        [HttpGet]
        public IActionResult NewTarget([FromQuery(Name = "target")]string target)
        {
            var hostSpec = HostSpecification.ParseTextSpecification(target);
            var ip = hostSpec.IPAddress;
            if (PingHelper.IsUnknown(ip))
            {
                ip = DNSHelper.GetHostIP(hostSpec);
                if (PingHelper.IsUnknown(ip))
                {
                    throw new Exception(string.Format(StringResources.HostSpecNotResolved, target));
                }
            }
            var addedTraceID = resources.PlotterService.CreateNewTrace(hostSpec.TextSpecification, ip, hostSpec.Hostname);
            var collector = resources.PlotterService.GetCollectorByID(addedTraceID);
            var newControl = new DisplaySessionContext(resources.PlotterService, resources.Connection.LicenseService, DisplaySettings.GetDefaults(), GeneralSettings.GetDefaults(), resources.TargetColDefs.CreateNewTimeGraph(), (action, delay) => action());
            newControl.AddTo(collector, true);
            return registry.Traces(newControl, null, Request);
        }

        // localhost:portNum/cmd/addhost?host=string&ID=string
        [HttpGet, Route("addhost")]
        public async Task<IActionResult> AddHost([FromQuery(Name = "host")]string target, [FromQuery(Name = "ID")] string targetID)
        {
            IHost selectedHost = null;
            DisplaySessionContext selectedTrace = null;
            if (!string.IsNullOrEmpty(target))
            {
                selectedTrace = resources.FindSessionContext(target);
                selectedHost = resources.FindTargetHost(selectedTrace, target);
            }

            TraceSummary addTraceSummary = resources.FindTgvmCollection(targetID);

            if (selectedHost != null)
            {
                var cloneTask = addTraceSummary.AddHost(selectedTrace.CollectorID, selectedHost.HostID);

                var cloneTrace = await cloneTask;
            }

            return registry.Traces(null, addTraceSummary, Request);
        }


        // localhost:portNum/cmd/removefromsummary?host=string&ID=string
        [Route("removefromsummary")]
        [HttpGet]
        public IActionResult RemoveFromSummary([FromQuery(Name = "host")]string hostName, [FromQuery(Name = "ID")]string summaryID)
        {
            IHost removeHost = null;
            DisplaySessionContext removeTrace = null;
            if (!String.IsNullOrEmpty(hostName))
            {
                removeTrace = resources.FindSessionContext(hostName);
                removeHost = resources.FindTargetHost(removeTrace, hostName);
            }
            TraceSummary removeFromSummary = resources.FindTgvmCollection(summaryID);
            if (removeHost != null)
            {
                DispatchQueue removeHostTarget = removeFromSummary.GetAddHostTarget(removeTrace.CollectorID, removeHost.HostID);
                if (removeHostTarget != null)
                {
                    removeFromSummary.RemoveAddHostTarget(removeHostTarget);
                }
            }
            return registry.Traces(null, removeFromSummary, Request);
        }

        // localhost:portNum/cmd/renamesummary?name=string&ID=string
        [Route("renamesummary")]
        [HttpGet]
        public IActionResult RenameSummary([FromQuery(Name = "name")]string summaryName, [FromQuery(Name = "ID")]string summaryID)
        {
            TraceSummary summaryObj = resources.FindTgvmCollection(summaryID);

            summaryObj.Name = summaryName;
            return registry.Traces(null, summaryObj, Request);
        }

        // localhost:portNum/cmd/closesummary?ID=string
        [Route("closesummary")]
        [HttpGet]
        public IActionResult CloseSummary([FromQuery(Name = "ID")]string target)
        {
            TraceSummary summaryObj = resources.FindTgvmCollection(target);
            if (summaryObj != null)
            {
                resources.PlotterService.DeleteSummary(summaryObj.UniqueID);
            }
            return registry.Traces(null, null, Request);
        }

        // localhost:portNum/cmd/stoptrace?ID=string
        [Route("stoptrace")]
        [HttpGet]
        public IActionResult StopTrace([FromQuery(Name = "ID")]string target)
        {
            DisplaySessionContext trace = null;
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.FindSessionContext(target);
                trace.Stop();
            }
            return registry.Traces(trace, null, Request);
        }

        // localhost:portNum/cmd/resumetrace?ID=string
        [Route("resumetrace")]
        [HttpGet]
        public IActionResult ResumeTrace([FromQuery(Name = "ID")]string target)
        {
            DisplaySessionContext trace = null;
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.FindSessionContext(target);
                trace.Resume();
            }
            return registry.Traces(trace, null, Request);
        }

        // localhost:portNum/cmd/resettrace?ID=string
        [Route("resettrace")]
        [HttpGet]
        public IActionResult ResetTrace([FromQuery(Name = "ID")]string target)
        {
            DisplaySessionContext trace = null;
            if (!string.IsNullOrEmpty(target))
            {
                trace = resources.FindSessionContext(target);
                string targetToReset = trace.OriginalTarget;
                trace.Shutdown(true);
                trace = null;
                HostSpecification hostSpecification = HostSpecification.ParseTextSpecification(targetToReset);
                var ip = hostSpecification.IPAddress;
                if (PingHelper.IsUnknown(ip))
                {
                    ip = DNSHelper.GetHostIP(hostSpecification);
                    if (PingHelper.IsUnknown(ip))
                    {
                        throw new Exception(string.Format(StringResources.HostSpectNotResolvedFormat, targetToReset, StringResources.HostSpecNotResolved));
                    }
                }
                var addedTraceID = resources.PlotterService.CreateNewTrace(hostSpecification.TextSpecification, ip, hostSpecification.Hostname);
                var collector = resources.PlotterService.GetCollectorByID(addedTraceID);
                trace = new DisplaySessionContext(resources.PlotterService, resources.Connection.LicenseService, DisplaySettings.GetDefaults(), GeneralSettings.GetDefaults(), resources.TargetColDefs.CreateNewTimeGraph(), (action, delay) => action());
                trace.AddTo(collector, true);
                resources.TraceSessions.Add(trace.CollectorID, trace);
                return registry.Traces(trace, null, Request);
            }

            return registry.Traces(trace, null, Request);
        }

        // localhost:portNum/cmd/close?ID=string
        [Route("close")]
        [HttpGet]
        public IActionResult GetClose([FromQuery(Name = "ID")]string target)
        {
            if (!String.IsNullOrEmpty(target))
            {
                DisplaySessionContext trace = resources.FindSessionContext(target);
                resources.TraceSessions.Remove(trace.CollectorID);
                trace.Shutdown(true);
            }
            return registry.Traces(null, null, Request);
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
            if (!String.IsNullOrEmpty(target))
            {
                if (target.StartsWith(StringResources.SummaryIDPrefix))
                {
                    TraceSummary trace = resources.FindTgvmCollection(target);
                    if (focusPeriod.HasValue)
                    {
                        if (!(focusPeriod == 0))
                        {
                            trace.ViewState.FocusPeriod = TimeSpan.FromSeconds((double)focusPeriod);
                        }
                        else
                        {
                            trace.ViewState.FocusPeriod = DateTime.Now - trace.ViewState.OldestTrace;
                        }
                    }
                    if (timegraphTime.HasValue)
                    {
                        foreach (var item in trace.TgvmCollection.Hosts())
                        {
                            item.ViewPeriod = TimeSpan.FromMinutes((double)timegraphTime);
                        }
                    }
                    return registry.Traces(null, trace, Request);
                }
                else
                {
                    DisplaySessionContext trace = resources.FindSessionContext(target);
                    if (trace != null)
                    {
                        if (!string.IsNullOrEmpty(configurationID))
                        {
                            trace.SetConfiguration(configurationID);
                        }
                        if (interval.HasValue)
                        {
                            trace.SetInterval(TimeSpan.FromSeconds((double)interval));
                        }
                        if (focusPeriod.HasValue)
                        {
                            trace.ViewState.FocusPeriod = TimeSpan.FromSeconds((double)focusPeriod);
                            trace.DisplaySettings.FocusPeriod = TimeSpan.FromSeconds((double)focusPeriod);
                        }
                        if (timegraphTime.HasValue)
                        {
                            trace.ViewState.TimeGraphPeriod = TimeSpan.FromMinutes((double)timegraphTime);
                        }
                        return registry.Traces(trace, null, Request);
                    }
                }
            }
            return new EmptyResult();
        }
    }
}
