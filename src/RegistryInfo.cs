/*
 * Builds the JSON that describes either a summary view or a single trace session, after first
 * applying settings taken from the request's query string. ClearTemplate does the main work. With
 * neither object given, it resolves the all-targets summary through the injected DirectoryType. It
 * then lets IncreaseActivity change column widths, visibility, periods, update time and sort
 * order, serializes the session block, and adds whichever summaries, columns, hosts and drops
 * blocks the query asks for. ClearOutline wraps the result as an HTTP response. When both a trace
 * and a summary view are passed, the trace's session block wins, while columns and hosts come from
 * the summary view.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    class RegistryInfo
    {
        /// <summary>
        /// The DirectoryType supplies the summary list, the configuration list and the lookup that
        /// turns a session ID into a summary view.
        /// </summary>
        public RegistryInfo(DirectoryType resources)
        {
            this.resources = resources;
        }

        /// <summary>
        /// Serializes a summary view into the "Session" block; it reads sv, so it may write
        /// defaults back into the view (see below).
        /// </summary>
        private JObject ReduceMethod(DialogToken summaryView)
        {
            JObject session = new JObject();

            session["Name"] = TreeNodeAttribute.ReduceMethod(summaryView.Name);
            session["Focused"] = MemoryStack.ReduceMethod(!summaryView.IsAllTargets);
            session["TimeGraphPeriod"] = DiskList.ReduceMethod(summaryView.sy.TimeGraphPeriod.TotalMinutes);
            session["SummaryID"] = TreeNodeAttribute.ReduceMethod(PackageConverter.ReduceMethod(
                "session",
                ServerScope.UncheckGroup(summaryView.UniqueID)));

            // The focus bounds are written only when the view has items; FocusPeriod below is
            // written either way, so an empty view yields a block without FocusLeftTime and
            // FocusRightTime.
            if (summaryView.HasItems)
            {
                session["FocusLeftTime"] = FormContext.ReduceMethod(summaryView.sy.FocusLeftTime);
                session["FocusRightTime"] = FormContext.ReduceMethod(summaryView.sy.FocusRightTime);
            }
            session["FocusPeriod"] = DiskList.ReduceMethod(summaryView.sy.FocusPeriod.TotalSeconds);

            // The length is the number of entries TestDirectory yields, the same sequence
            // LoadPackage turns into host rows.
            session["SessionLength"] = MenuItemEditor.ReduceMethod(summaryView.TestDirectory().Count());
            session["ScaleSampleTimesMS"] = DomainEventArgs.ReduceMethod(summaryView.tu);

            session["TargetHost"] = TreeNodeAttribute.ReduceMethod(summaryView.ReduceMethod());
            // A missing sv is replaced by the defaults and stored on the view itself, so later
            // calls and the latency levels read just below see a non-null value.
            if (summaryView.sv == null)
                summaryView.sv = DisplaySettings.GetDefaults();
            session["LatencyWarnLevel"] = MenuItemEditor.ReduceMethod(summaryView.sv.LatencyLevelWarn);
            session["LatencyCriticalLevel"] = MenuItemEditor.ReduceMethod(summaryView.sv.LatencyLevelCritical);

            return session;
        }

        /// <summary>
        /// Serializes one trace session into the "Session" block, the counterpart of the
        /// summary-view overload above.
        /// </summary>
        private JObject UncheckGroup(MenuItemToken trace)
        {
            JObject session = new JObject();

            session["SummaryID"] = TreeNodeAttribute.ReduceMethod(trace.SessionID);
            session["OriginalTarget"] = TreeNodeAttribute.ReduceMethod(trace.OriginalTarget);
            session["TargetIpAddress"] = TreeNodeAttribute.ReduceMethod(trace.TargetHost.IPAddress.ToString());
            session["TargetName"] = TreeNodeAttribute.ReduceMethod(trace.TargetHost.HostName);
            session["Running"] = MemoryStack.ReduceMethod(trace.Status == CollectorStatus.Running);
            session["Disabled"] = MemoryStack.ReduceMethod(trace.Status == CollectorStatus.Uninitialized);
            // The cast drops the fraction, so an interval of 1500.7 ms is sent as 1500.
            session["UpdateIntervalMS"] = MenuItemEditor.ReduceMethod((int)trace.UpdateMemory().TotalMilliseconds);
            session["TargetHost"] = TreeNodeAttribute.ReduceMethod(trace.ReduceMethod());

            session["FocusLeftTime"] = FormContext.ReduceMethod(trace.sy.FocusLeftTime);
            session["FocusRightTime"] = FormContext.ReduceMethod(trace.sy.FocusRightTime);
            session["FocusPeriod"] = DiskList.ReduceMethod(trace.sy.FocusPeriod.TotalSeconds);
            // FocusActive and PreviewActive are written as 0 for every trace.
            session["FocusActive"] = MenuItemEditor.ReduceMethod(0);
            session["PreviewActive"] = MenuItemEditor.ReduceMethod(0);

            // A hop row's SummaryID joins the same two IDs with the separator DirectoryType splits on,
            // so that it comes back as a host ID.
            session["HistoryURL"] = TreeNodeAttribute.ReduceMethod(
                ImageInvoker.ReduceMethod(
                    trace.SessionID, 
                    "/history.json", 
                    trace.TargetHost.HostID));

            session["TimeGraphPeriod"] = DiskList.ReduceMethod(trace.sy.TimeGraphPeriod.TotalMinutes);

            session["LatencyWarnLevel"] = MenuItemEditor.ReduceMethod(trace.sv.LatencyLevelWarn);
            session["LatencyCriticalLevel"] = MenuItemEditor.ReduceMethod(trace.sv.LatencyLevelCritical);

            // A configured value is sent as is; a value of 0 is replaced by the view model's
            // MaxRouteLatency, so 500 stays 500 but 0 becomes whatever the largest route latency
            // is.
            int sampleTimeMS = trace.sv.ScaleSampleTimesMS;
            session["ScaleSampleTimesMS"] = MenuItemEditor.ReduceMethod(sampleTimeMS);
            if (sampleTimeMS == 0)
                session["ScaleSampleTimesMS"] = DomainEventArgs.ReduceMethod(trace.TraceGraphViewModel.MaxRouteLatency);

            return session;
        }

        /// <summary>
        /// Turns column definitions into JSON, with position as the zero-based order of
        /// enumeration, so the third definition gets position 2.
        /// </summary>
        private JArray UpdateMemory(ActivityStack colDefs)
        {
            JArray columns = new JArray();
            int i = 0;
            foreach (MethodStack colDef in colDefs)
            {
                JObject column = new JObject();
                column["name"] = TreeNodeAttribute.ReduceMethod(colDef.Name);
                column["caption"] = TreeNodeAttribute.ReduceMethod(colDef.Caption);
                column["average_speed"] = DomainEventArgs.ReduceMethod(colDef.UpdateMemory);
                column["visible"] = MemoryStack.ReduceMethod(colDef.Visible);
                column["position"] = MenuItemEditor.ReduceMethod(i++);

                // The template code comes from the first of four lookups that returns non-null, in
                // this order; a column matched by both ViewResolver and ActivityFactory gets 3,
                // and one matched by none gets 10.
                if (ProjectTable.ReduceMethod(colDef) != null)
                    column["template"] = MenuItemEditor.ReduceMethod(0);
                else if (ViewResolver.ReduceMethod(colDef) != null)
                    column["template"] = MenuItemEditor.ReduceMethod(3);
                else if (MenuItemContext.ReduceMethod(colDef) != null)
                    column["template"] = MenuItemEditor.ReduceMethod(4);
                else if (ActivityFactory.ReduceMethod(colDef) != null)
                    column["template"] = MenuItemEditor.ReduceMethod(9);
                else
                    column["template"] = MenuItemEditor.ReduceMethod(10);

                columns.Add(column);
            }

            return columns;
        }

        /// <summary>
        /// Builds the host rows, taking them from the summary view when one is given and from the
        /// trace's hops only otherwise; with neither it returns an empty array.
        /// </summary>
        private JArray LoadPackage(MenuItemToken trace, DialogToken summaryView)
        {
            JArray rows = new JArray();
            if (summaryView != null)
            {
                foreach(DeploymentInvoker ping in summaryView.TestDirectory())
                {
                    // ul is updated before its PacketLoss and column values are read below, so the
                    // row is built after that update.
                    bool startsAcquired = ping.ul.Update(0, ping.uo, ping.um);

                    JObject target = new JObject();
                    target["SummaryID"] = TreeNodeAttribute.ReduceMethod(ImageInvoker.ReduceMethod(ping.SessionID, ImageStream.ReduceMethod(6738), ping.um.HostID));
                    target["TargetIpAddress"] = TreeNodeAttribute.ReduceMethod(ping.um.IPAddress.ToString());
                    target["TargetName"] = TreeNodeAttribute.ReduceMethod(ping.um.HostName);  
                    target["PacketLoss"] = DomainEventArgs.ReduceMethod(ping.ul.PacketLoss);

                    // hop stats
                    foreach(MethodStack colDef in summaryView.ColDefs)
                    {
                        // Column values are set after the fixed fields and keyed by column name,
                        // so a column named like a fixed key, such as "PacketLoss", replaces that
                        // value.
                        target[colDef.Name] = TreeNodeAttribute.ReduceMethod(colDef.UncheckGroup(ping.ul));
                    }

                    rows.Add(target);
                }
            }
            else if (trace != null)
            {
                DateTime focusLeftTime = trace.sy.FocusLeftTime;
                DateTime focusRightTime = trace.sy.FocusRightTime;
                // A zero focus period means no focus window is set, so the whole range from
                // PrintDatabase is used instead of the stored left and right times.
                if (trace.sy.FocusPeriod == TimeSpan.Zero)
                {
                    IDateTimeRange range = trace.PrintDatabase();
                    focusLeftTime = range.Start;
                    focusRightTime = range.End;
                }

                // Only non-null stats are loaded into the view model; when none come back, the hop
                // rows are built from whatever the view model already holds.
                IRouteHostStats graphData = trace.ReduceDialog(null, focusLeftTime, focusRightTime);
                if (graphData != null)
                {
                    trace.TraceGraphViewModel.TestDirectory(graphData);
                }

                foreach (ProjectSet key in trace.TraceGraphViewModel.IncreaseActivity())
                {
                    JObject hop = new JObject();
                    hop["Hop"] = MenuItemEditor.ReduceMethod(key.Hop);
                    hop["SummaryID"] = TreeNodeAttribute.ReduceMethod(ImageInvoker.ReduceMethod(trace.SessionID, ImageStream.ReduceMethod(6738), key.Host.HostID));
                    hop["TargetIpAddress"] = TreeNodeAttribute.ReduceMethod(key.Host.IPAddress.ToString());
                    hop["TargetName"] = TreeNodeAttribute.ReduceMethod(key.Host.HostName);
                    hop["PacketLoss"] = DomainEventArgs.ReduceMethod(key.PacketLoss);

                    // hop stats
                    foreach (MethodStack colDef in trace.ColDefs)
                    {
                        hop[colDef.Name] = TreeNodeAttribute.ReduceMethod(colDef.UncheckGroup(key));
                    }

                    rows.Add(hop);
                }
            }

            return rows;
        }

        /// <summary>
        /// Returns the object from ClearTemplate as a 200 response with a JSON content type.
        /// </summary>
        public ContentResult ClearOutline(MenuItemToken trace, DialogToken summaryView, HttpRequest request)
        {
            // Set options
            // Load Session/Target stats
            JObject stats = ClearTemplate(trace, summaryView, request);

            return new ContentResult
            {
                Content = stats.ToString(),
                ContentType = "application/json",
                StatusCode = 200
            };
        }

        /// <summary>
        /// Query settings are applied once the session is chosen, so every block below already
        /// reflects them.
        /// </summary>
        public JObject ClearTemplate(MenuItemToken trace, DialogToken summaryView, HttpRequest request)
        {
            JObject data = new JObject();

            // With no target given, the first summary flagged IsAllTargets is chosen; if there is
            // none, ConditionStream.keywordsList is used as the ID, and the view is resolved
            // through UnregisterView.
            if (summaryView == null && trace == null)
            {
                summaryView = this.resources.UnregisterView(
                    PackageConverter.ReduceMethod(
                        "session", 
                        ServerScope.UncheckGroup(
                            this.resources.ReduceMethod
                                .GetAllSummaryDetails().FirstOrDefault(
                                    details => details.IsAllTargets)?.UniqueID ?? ConditionStream.keywordsList)));
            }

            // If query string, set data
            IncreaseActivity(trace, summaryView, request);

            if (summaryView != null)
            {
                // SaveBuilder runs on the view before it is serialized.
                summaryView.SaveBuilder();

                data["Session"] = this.ReduceMethod(summaryView);

            }

            // Because this runs after the summary block, a trace passed alongside a summary view
            // overwrites "Session".
            if (trace != null)
            {
                trace.TraceGraphViewModel.OrderIcon();
                data["Session"] = this.UncheckGroup(trace);
            }

            // Each optional block is gated only on whether the query key carries a value; the
            // value itself is not read.
            if (request.Query["summaries"].Any())
            {
                // show summaries
                JArray summaries = new JArray();
                JObject summary = new JObject();
                // Sorting descending on the bool puts all-targets summaries first, then the rest
                // by name.
                foreach (Seldevel.Model.ISummaryDetails item in this.resources.ReduceMethod.GetAllSummaryDetails().OrderByDescending(
                    details => details.IsAllTargets).ThenBy(details => details.Name))
                {
                    summary = new JObject();
                    summary["SummaryID"] = TreeNodeAttribute.ReduceMethod(PackageConverter.ReduceMethod("session", ServerScope.UncheckGroup(item.UniqueID)));
                    // A summary without a name is labelled "All Targets".
                    summary["Name"] = TreeNodeAttribute.ReduceMethod(item.Name == null ? "All Targets" : item.Name);

                    summary["Length"] = MenuItemEditor.ReduceMethod(item.Hosts.Count());
                    summary["Focused"] = MemoryStack.ReduceMethod(!item.IsAllTargets);
                    summaries.Add(summary);
                }
                data["summaries"] = summaries;
            }

            // Either "columns" or "columns-visible" brings back the column list, which already
            // reflects any width or visibility changes IncreaseActivity applied.
            if (request.Query["columns"].Any() ||
                request.Query["columns-visible"].Any())
            {
                if (summaryView != null)
                {
                    data["Columns"] = this.UpdateMemory(summaryView.ColDefs);
                }
                else if (trace != null)
                {
                    data["Columns"] = this.UpdateMemory(trace.ColDefs);
                }
            }

            if (request.Query["hosts"].Any())
            {
                data["Hosts"] = this.LoadPackage(trace, summaryView);
            }

            if (request.Query["drops"].Any())
            {
                // populate drop downs
                IBaseConfiguration[] dropData = this.resources.ReduceMethod.GetConfigurations();

                JArray dropsArr = new JArray();
                // load targets
                for (int i = 0; i < dropData.Count(); i++)
                {
                    // The string array is added item by item, so each drop entry is a two-element
                    // array of ID then Name.
                    dropsArr.Add(new JArray {
                    new string[] { dropData[i].ID, dropData[i].Name }});
                }
                data["Drops"] = dropsArr;
            }

            return data;
        }

        /// <summary>
        /// Applies query-string settings to the chosen trace or summary view; ClearTemplate calls
        /// it before any block is built.
        /// </summary>
        private void IncreaseActivity(MenuItemToken trace, DialogToken summaryView, HttpRequest request)
        {
            // set values
            if (request.Query["col_widths"].Any())
            {
                // Widths and visibility go to the summary view's columns when one is present, and
                // to the trace's only otherwise.
                ActivityStack colDefs = trace?.ColDefs;
                if (summaryView != null)
                    colDefs = summaryView.ColDefs;

                // Set Col Widths
                for (int i = 0; i < colDefs.Count; i++)
                {
                    // Query keys are one-based, so "?col_widths=1&width_col2=80" sets
                    // colDefs[1].UpdateMemory to 80; a value that does not parse as a float leaves
                    // the column unchanged.
                    if (request.Query[$"width_col{(i + 1)}"].Any())
                    {
                        float doubleWidth = 0;
                        if (float.TryParse(request.Query[$"width_col{(i + 1)}"], out doubleWidth))
                            colDefs[i].UpdateMemory = doubleWidth;
                    }
                }
            }

            if (request.Query["columns-visible"].Any())
            {
                ActivityStack colDefs = trace?.ColDefs;
                if (summaryView != null)
                    colDefs = summaryView.ColDefs;

                for (int i = 0; i < colDefs.Count; i++)
                {
                    if (request.Query[$"width_col{(i + 1)}-visible"].Any())
                    {
                        bool boolWidth = false;
                        // bool.TryParse accepts "true" or "false" in any case; any other value
                        // leaves Visible as it was.
                        if (bool.TryParse(request.Query[$"width_col{(i + 1)}-visible"], out boolWidth))
                            colDefs[i].Visible = boolWidth;
                    }
                }
            }

            if (request.Query["TimeGraphPeriod"].Any())
            {
                int graphTime = 0;
                // The period is in minutes and goes to the trace when there is one; it goes to the
                // summary view only otherwise, the opposite preference from the column settings
                // above.
                if (int.TryParse(request.Query["TimeGraphPeriod"], out graphTime))
                {
                    if (trace != null)
                    {
                        trace.sy.TimeGraphPeriod = TimeSpan.FromMinutes(graphTime);
                    }
                    else
                    {
                        summaryView.sy.TimeGraphPeriod = TimeSpan.FromMinutes(graphTime);
                    }
                }
            }

            if (request.Query["update_time"].Any() && trace != null)
            {
                // Collectors have an update time, this is per host
                int updateTime = 0;
                if (int.TryParse(request.Query["update_time"], out updateTime))
                {
                    // The value is read as milliseconds, so update_time=2000 hands a two-second
                    // span to the trace's LoadPackage.
                    TimeSpan updateTimeSpan = TimeSpan.FromMilliseconds(updateTime);
                    trace.LoadPackage(updateTimeSpan);
                }
            }

            if (request.Query["sort"].Any() && summaryView != null)
            {
                string sort = request.Query["sort"];
                // Sorting applies only to a summary view, and the column must match the "sort"
                // value exactly by name; an unknown name changes nothing.
                MethodStack sortColumn = summaryView.ColDefs.FirstOrDefault(
                    column => column.Name == sort);

                if (sortColumn != null)
                {
                    summaryView.RebuildToolbox(sortColumn, true);
                }
            }

            return;
        }

        /// <summary>
        /// Set once by the constructor and read for the summary list, configurations and view
        /// lookup.
        /// </summary>
        DirectoryType resources;
    }
}
