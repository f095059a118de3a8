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
    /// <summary>
    /// Builds the JSON the browser front end reads for path monitoring. The field supplies the
    /// summary list, the configurations and the fallback session when a request names none.
    /// </summary>
    class RegistryInfo
    {
        public RegistryInfo(DirectoryType keywordsList)
        {
            this.keywordsList = keywordsList;
        }

        /// <summary>
        /// Session block for a summary. Its SummaryID uses the same "session" form as the summaries
        /// list, so the front end can match the two.
        /// </summary>
        private JObject ReduceMethod(DialogToken keywordsList)
        {
            JObject execution = new JObject();

            execution["Name"] = TreeNodeAttribute.ReduceMethod(keywordsList.Name);
            execution["Focused"] = MemoryStack.ReduceMethod(!keywordsList.IsAllTargets);
            execution["TimeGraphPeriod"] = DiskList.ReduceMethod(keywordsList.sy.TimeGraphPeriod.TotalMinutes);
            execution["SummaryID"] = TreeNodeAttribute.ReduceMethod(PackageConverter.ReduceMethod(
                "session",
                ServerScope.UncheckGroup(keywordsList.UniqueID)));

            // Focus times are written only when the summary has items; FocusPeriod is written
            // either way.
            if (keywordsList.HasItems)
            {
                execution["FocusLeftTime"] = FormContext.ReduceMethod(keywordsList.sy.FocusLeftTime);
                execution["FocusRightTime"] = FormContext.ReduceMethod(keywordsList.sy.FocusRightTime);
            }
            execution["FocusPeriod"] = DiskList.ReduceMethod(keywordsList.sy.FocusPeriod.TotalSeconds);

            execution["SessionLength"] = MenuItemEditor.ReduceMethod(keywordsList.TestDirectory().Count());
            execution["ScaleSampleTimesMS"] = DomainEventArgs.ReduceMethod(keywordsList.tu);

            execution["TargetHost"] = TreeNodeAttribute.ReduceMethod(keywordsList.ReduceMethod());
            // Missing display settings are replaced on the token itself, so later calls see the
            // defaults as well.
            if (keywordsList.sv == null)
                keywordsList.sv = DisplaySettings.GetDefaults();
            execution["LatencyWarnLevel"] = MenuItemEditor.ReduceMethod(keywordsList.sv.LatencyLevelWarn);
            execution["LatencyCriticalLevel"] = MenuItemEditor.ReduceMethod(keywordsList.sv.LatencyLevelCritical);

            return execution;
        }

        /// <summary>
        /// Session block for a single target. FocusActive and PreviewActive are always sent as 0.
        /// </summary>
        private JObject UncheckGroup(MenuItemToken keywordsList)
        {
            JObject execution = new JObject();

            execution["SummaryID"] = TreeNodeAttribute.ReduceMethod(keywordsList.SessionID);
            execution["OriginalTarget"] = TreeNodeAttribute.ReduceMethod(keywordsList.OriginalTarget);
            execution["TargetIpAddress"] = TreeNodeAttribute.ReduceMethod(keywordsList.TargetHost.IPAddress.ToString());
            execution["TargetName"] = TreeNodeAttribute.ReduceMethod(keywordsList.TargetHost.HostName);
            // Running and Disabled both come from Status, and any other status leaves both false.
            execution["Running"] = MemoryStack.ReduceMethod(keywordsList.Status == CollectorStatus.Running);
            execution["Disabled"] = MemoryStack.ReduceMethod(keywordsList.Status == CollectorStatus.Uninitialized);
            execution["UpdateIntervalMS"] = MenuItemEditor.ReduceMethod((int)keywordsList.UpdateMemory().TotalMilliseconds);
            execution["TargetHost"] = TreeNodeAttribute.ReduceMethod(keywordsList.ReduceMethod());

            execution["FocusLeftTime"] = FormContext.ReduceMethod(keywordsList.sy.FocusLeftTime);
            execution["FocusRightTime"] = FormContext.ReduceMethod(keywordsList.sy.FocusRightTime);
            execution["FocusPeriod"] = DiskList.ReduceMethod(keywordsList.sy.FocusPeriod.TotalSeconds);
            execution["FocusActive"] = MenuItemEditor.ReduceMethod(0);
            execution["PreviewActive"] = MenuItemEditor.ReduceMethod(0);

            // A hop row's SummaryID joins the same two IDs with the separator DirectoryType splits on,
            // so that it comes back as a host ID.
            execution["HistoryURL"] = TreeNodeAttribute.ReduceMethod(
                ImageInvoker.ReduceMethod(
                    keywordsList.SessionID, 
                    "/history.json", 
                    keywordsList.TargetHost.HostID));

            execution["TimeGraphPeriod"] = DiskList.ReduceMethod(keywordsList.sy.TimeGraphPeriod.TotalMinutes);

            execution["LatencyWarnLevel"] = MenuItemEditor.ReduceMethod(keywordsList.sv.LatencyLevelWarn);
            execution["LatencyCriticalLevel"] = MenuItemEditor.ReduceMethod(keywordsList.sv.LatencyLevelCritical);

            int sampleTimeMS = keywordsList.sv.ScaleSampleTimesMS;
            execution["ScaleSampleTimesMS"] = MenuItemEditor.ReduceMethod(sampleTimeMS);
            // A configured scale of 0 falls back to the largest route latency in the current
            // graph.
            if (sampleTimeMS == 0)
                execution["ScaleSampleTimesMS"] = DomainEventArgs.ReduceMethod(keywordsList.TraceGraphViewModel.MaxRouteLatency);

            return execution;
        }

        /// <summary>
        /// Position is the zero-based order of iteration, so the front end lays columns out in
        /// ColDefs order.
        /// </summary>
        private JArray UpdateMemory(ActivityStack keywordsList)
        {
            JArray execution = new JArray();
            int i = 0;
            foreach (MethodStack beSel in keywordsList)
            {
                JObject jAvailability = new JObject();
                jAvailability["name"] = TreeNodeAttribute.ReduceMethod(beSel.Name);
                jAvailability["caption"] = TreeNodeAttribute.ReduceMethod(beSel.Caption);
                jAvailability["average_speed"] = DomainEventArgs.ReduceMethod(beSel.UpdateMemory);
                jAvailability["visible"] = MemoryStack.ReduceMethod(beSel.Visible);
                jAvailability["position"] = MenuItemEditor.ReduceMethod(i++);

                // The first check that matches picks the template code, so the order of these
                // tests matters.
                if (ProjectTable.ReduceMethod(beSel) != null)
                    jAvailability["template"] = MenuItemEditor.ReduceMethod(0);
                else if (ViewResolver.ReduceMethod(beSel) != null)
                    jAvailability["template"] = MenuItemEditor.ReduceMethod(3);
                else if (MenuItemContext.ReduceMethod(beSel) != null)
                    jAvailability["template"] = MenuItemEditor.ReduceMethod(4);
                else if (ActivityFactory.ReduceMethod(beSel) != null)
                    jAvailability["template"] = MenuItemEditor.ReduceMethod(9);
                else
                    jAvailability["template"] = MenuItemEditor.ReduceMethod(10);

                execution.Add(jAvailability);
            }

            return execution;
        }

        /// <summary>
        /// The summary takes precedence and gives one row per target; otherwise there is one row
        /// per hop of the single target. With neither, the array is empty.
        /// </summary>
        private JArray LoadPackage(MenuItemToken keywordsList, DialogToken pathHandle)
        {
            JArray execution = new JArray();
            if (pathHandle != null)
            {
                foreach(DeploymentInvoker ping in pathHandle.TestDirectory())
                {
                    bool startsAcquired = ping.ul.Update(0, ping.uo, ping.um);

                    JObject target = new JObject();
                    target["SummaryID"] = TreeNodeAttribute.ReduceMethod(ImageInvoker.ReduceMethod(ping.SessionID, ImageStream.ReduceMethod(6738), ping.um.HostID));
                    target["TargetIpAddress"] = TreeNodeAttribute.ReduceMethod(ping.um.IPAddress.ToString());
                    target["TargetName"] = TreeNodeAttribute.ReduceMethod(ping.um.HostName);  
                    target["PacketLoss"] = DomainEventArgs.ReduceMethod(ping.ul.PacketLoss);

                    // hop stats
                    foreach(MethodStack ess in pathHandle.ColDefs)
                    {
                        // Column names become JSON keys, so a column named like a fixed key such
                        // as PacketLoss replaces that value. Two columns with the same name keep
                        // only the last.
                        target[ess.Name] = TreeNodeAttribute.ReduceMethod(ess.UncheckGroup(ping.ul));
                    }

                    execution.Add(target);
                }
            }
            else if (keywordsList != null)
            {
                DateTime focusLeftTime = keywordsList.sy.FocusLeftTime;
                DateTime focusRightTime = keywordsList.sy.FocusRightTime;
                // A zero focus period means no focus is set, so the whole stored range is used
                // instead.
                if (keywordsList.sy.FocusPeriod == TimeSpan.Zero)
                {
                    IDateTimeRange pendingRangeQueue = keywordsList.PrintDatabase();
                    focusLeftTime = pendingRangeQueue.Start;
                    focusRightTime = pendingRangeQueue.End;
                }

                IRouteHostStats graphData = keywordsList.ReduceDialog(null, focusLeftTime, focusRightTime);
                // With no new stats, the view model keeps whatever it already holds.
                if (graphData != null)
                {
                    keywordsList.TraceGraphViewModel.TestDirectory(graphData);
                }

                // Each hop row carries its hop number alongside the same fields a target row has.
                foreach (ProjectSet key in keywordsList.TraceGraphViewModel.IncreaseActivity())
                {
                    JObject hop = new JObject();
                    hop["Hop"] = MenuItemEditor.ReduceMethod(key.Hop);
                    hop["SummaryID"] = TreeNodeAttribute.ReduceMethod(ImageInvoker.ReduceMethod(keywordsList.SessionID, ImageStream.ReduceMethod(6738), key.Host.HostID));
                    hop["TargetIpAddress"] = TreeNodeAttribute.ReduceMethod(key.Host.IPAddress.ToString());
                    hop["TargetName"] = TreeNodeAttribute.ReduceMethod(key.Host.HostName);
                    hop["PacketLoss"] = DomainEventArgs.ReduceMethod(key.PacketLoss);

                    // hop stats
                    foreach (MethodStack ess in keywordsList.ColDefs)
                    {
                        hop[ess.Name] = TreeNodeAttribute.ReduceMethod(ess.UncheckGroup(key));
                    }

                    execution.Add(hop);
                }
            }

            return execution;
        }

        public ContentResult ClearOutline(MenuItemToken keywordsList, DialogToken pathHandle, HttpRequest userData)
        {
            // Set options
            // Load Session/Target stats
            JObject stats = ClearTemplate(keywordsList, pathHandle, userData);

            return new ContentResult
            {
                Content = stats.ToString(),
                ContentType = "application/json",
                StatusCode = 200
            };
        }

        /// <summary>
        /// Query settings are applied first, so every block below already reflects them.
        /// </summary>
        public JObject ClearTemplate(MenuItemToken keywordsList, DialogToken pathHandle, HttpRequest userData)
        {
            // If query string, set data
            IncreaseActivity(keywordsList, pathHandle, userData);

            JObject data = new JObject();

            // With neither session given, the all-targets summary is used. If there is none,
            // ConditionStream.keywordsList stands in for its ID.
            if (pathHandle == null && keywordsList == null)
            {
                pathHandle = this.keywordsList.UnregisterView(
                    PackageConverter.ReduceMethod(
                        "session", 
                        ServerScope.UncheckGroup(
                            this.keywordsList.ReduceMethod
                                .GetAllSummaryDetails().FirstOrDefault(
                                    details => details.IsAllTargets)?.UniqueID ?? ConditionStream.keywordsList)));
            }

            if (pathHandle != null)
            {
                pathHandle.SaveBuilder();

                data["Session"] = this.ReduceMethod(pathHandle);

            }

            // When both are given, this assignment replaces the summary's Session block.
            if (keywordsList != null)
            {
                keywordsList.TraceGraphViewModel.OrderIcon();
                data["Session"] = this.UncheckGroup(keywordsList);
            }

            // Each section is included when its query parameter is present; the parameter's value
            // is not read.
            if (userData.Query["summaries"].Any())
            {
                // show summaries
                JArray summaries = new JArray();
                JObject summary = new JObject();
                // Sorting descending on the flag puts the all-targets summary first, and the rest
                // follow by name.
                foreach (Seldevel.Model.ISummaryDetails item in this.keywordsList.ReduceMethod.GetAllSummaryDetails().OrderByDescending(
                    details => details.IsAllTargets).ThenBy(details => details.Name))
                {
                    summary = new JObject();
                    summary["SummaryID"] = TreeNodeAttribute.ReduceMethod(PackageConverter.ReduceMethod("session", ServerScope.UncheckGroup(item.UniqueID)));
                    // A summary without a name is shown as "All Targets".
                    summary["Name"] = TreeNodeAttribute.ReduceMethod(item.Name == null ? "All Targets" : item.Name);

                    summary["Length"] = MenuItemEditor.ReduceMethod(item.Hosts.Count());
                    summary["Focused"] = MemoryStack.ReduceMethod(!item.IsAllTargets);
                    summaries.Add(summary);
                }
                data["summaries"] = summaries;
            }

            // Either parameter returns the columns, with summary columns taking precedence over
            // target columns.
            if (userData.Query["columns"].Any() ||
                userData.Query["columns-visible"].Any())
            {
                if (pathHandle != null)
                {
                    data["Columns"] = this.UpdateMemory(pathHandle.ColDefs);
                }
                else if (keywordsList != null)
                {
                    data["Columns"] = this.UpdateMemory(keywordsList.ColDefs);
                }
            }

            if (userData.Query["hosts"].Any())
            {
                data["Hosts"] = this.LoadPackage(keywordsList, pathHandle);
            }

            if (userData.Query["drops"].Any())
            {
                // populate drop downs
                IBaseConfiguration[] dropData = this.keywordsList.ReduceMethod.GetConfigurations();

                // Each entry is an array holding the ID and then the name.
                JArray dropsArr = new JArray();
                // load targets
                for (int i = 0; i < dropData.Count(); i++)
                {
                    dropsArr.Add(new JArray {
                    new string[] { dropData[i].ID, dropData[i].Name }});
                }
                data["Drops"] = dropsArr;
            }

            return data;
        }

        /// <summary>
        /// Applies settings passed in the query string before the data is built.
        /// </summary>
        private void IncreaseActivity(MenuItemToken keywordsList, DialogToken pathHandle, HttpRequest userData)
        {
            // set values
            if (userData.Query["col_widths"].Any())
            {
                // Columns of the summary win over those of the target when both are given.
                ActivityStack colDefs = keywordsList?.ColDefs;
                if (pathHandle != null)
                    colDefs = pathHandle.ColDefs;

                // Set Col Widths
                for (int i = 0; i < colDefs.Count; i++)
                {
                    // Query numbering starts at 1: width_col3=120.5 sets colDefs[2] to 120.5. A
                    // value that cannot be parsed leaves the width unchanged.
                    if (userData.Query[$"width_col{(i + 1)}"].Any())
                    {
                        float doubleWidth = 0;
                        if (float.TryParse(userData.Query[$"width_col{(i + 1)}"], out doubleWidth))
                            colDefs[i].UpdateMemory = doubleWidth;
                    }
                }
            }

            if (userData.Query["columns-visible"].Any())
            {
                ActivityStack colDefs = keywordsList?.ColDefs;
                if (pathHandle != null)
                    colDefs = pathHandle.ColDefs;

                for (int i = 0; i < colDefs.Count; i++)
                {
                    // Visibility uses the same numbering, for example width_col2-visible=false
                    // hides colDefs[1]. Only values bool.TryParse accepts take effect.
                    if (userData.Query[$"width_col{(i + 1)}-visible"].Any())
                    {
                        bool boolWidth = false;
                        if (bool.TryParse(userData.Query[$"width_col{(i + 1)}-visible"], out boolWidth))
                            colDefs[i].Visible = boolWidth;
                    }
                }
            }

            // The period is in minutes, so TimeGraphPeriod=60 gives one hour. Here the target
            // takes precedence over the summary, the reverse of the column handling above.
            if (userData.Query["TimeGraphPeriod"].Any())
            {
                int graphTime = 0;
                if (int.TryParse(userData.Query["TimeGraphPeriod"], out graphTime))
                {
                    if (keywordsList != null)
                    {
                        keywordsList.sy.TimeGraphPeriod = TimeSpan.FromMinutes(graphTime);
                    }
                    else
                    {
                        pathHandle.sy.TimeGraphPeriod = TimeSpan.FromMinutes(graphTime);
                    }
                }
            }

            // Only a single-target session has an update interval. The value is in milliseconds,
            // so update_time=2500 gives 2.5 seconds.
            if (userData.Query["update_time"].Any() && keywordsList != null)
            {
                // Collectors have an update time, this is per host
                int updateTime = 0;
                if (int.TryParse(userData.Query["update_time"], out updateTime))
                {
                    TimeSpan updateTimeSpan = TimeSpan.FromMilliseconds(updateTime);
                    keywordsList.LoadPackage(updateTimeSpan);
                }
            }

            // Sorting applies only to a summary. The parameter must equal a column Name exactly,
            // and an unknown name is ignored.
            if (userData.Query["sort"].Any() && pathHandle != null)
            {
                string sort = userData.Query["sort"];
                MethodStack scrollableinfo = pathHandle.ColDefs.FirstOrDefault(
                    column => column.Name == sort);

                if (scrollableinfo != null)
                {
                    pathHandle.RebuildToolbox(scrollableinfo, true);
                }
            }

            return;
        }

        DirectoryType keywordsList;
    }
}
