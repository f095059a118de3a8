/*
 * Builds a JSON HTTP response for a summary or a single target, plus optional sections chosen by
 * query-string keys. The request is optionally processed first. When neither object is given, the
 * all-targets summary is looked up. Details are then set from whichever object is present, and the
 * summaries list, column definitions, host stats and settings list are added only when their query
 * keys are present.
 */
using System;
using System.Linq;

using Nancy;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IxdaRex;

using Seldevel.Model;

using Seldevel.Settings;

namespace WebInterface
{
    public static partial class WebServer
    {
        public static Response GetResponse(ImageScope target, NetworkSet summary, Request request, bool processRequestToo = true)
        {
            // Processing happens before anything is read, so the JSON reflects its effects; pass
            // false when the caller has already processed this request.
            if (processRequestToo) ProcessRequest(target, summary, request);

            dynamic resp = new JObject();

            if (summary == null && target == null)
            {
                // The session key is derived from the first summary flagged as covering all
                // targets.
                summary = GetSummary("SUM-" + SessionFromGuid(PingServer.GetAllSummaryDetails().FirstOrDefault(s => s.IsAllTargets)?.UniqueID));
            }

            if (summary != null)
            {
                summary.SortVector();
                resp.targetdetails = SummaryToJson(summary);
            }

            // If both objects are present, the target's details overwrite the summary's under the
            // same key.
            if (target != null)
            {
                target.TraceGraphViewModel.ShowActivator();
                resp.targetdetails = TargetToJson(target);
            }

            if (request.Query["summaries"] != null)
            {
                JArray summaries = new JArray();

                // The all-targets summary sorts first, then the rest by name.
                foreach (var s in PingServer.GetAllSummaryDetails().OrderByDescending(s => s.IsAllTargets).ThenBy(s => s.Name))
                {
                    dynamic sm = new JObject();
                    sm.UniqueID = "SUM-" + SessionFromGuid(s.UniqueID);
                    sm.SummaryName = s.Name ?? "Unnamed summary";
                    sm.TargetCount = s.Hosts.Count();
                    sm.CanClose = !s.IsAllTargets;

                    summaries.Add(sm);
                }

                resp.summaries = summaries;
            }

            if (request.Query["columns"] != null || request.Query["setcolvisible"] != null)
            {
                // The summary's column definitions take precedence over the target's.
                if (summary != null) resp.graphcolumns = ColumnDefsToJObject(summary.ColDefs);
                else if (target != null) resp.graphcolumns = ColumnDefsToJObject(target.ColDefs);
            }

            if (request.Query["targetstats"] != null)
            {
                resp.hosts = GetHosts(target, summary);
            }

            if (request.Query["settings_list"] != null)
            {
                var list = PingServer.GetConfigurations();
                var jlist = new JArray();
                for (int i = 0; i < list.Count(); i++)
                {
                    // Each entry pairs a configuration's ID with its Name.
                    jlist.Add(new JArray { new[] { list[i].ID, list[i].Name } });
                }
                resp.settingsList = jlist;
            }

            // The string converts implicitly into a Nancy response body, so the content type is
            // overridden to JSON next.
            var sessionres = (Response)resp.ToString(); // gross but whatever
            sessionres.ContentType = "application/json";

            return sessionres;
        }
    }
}
