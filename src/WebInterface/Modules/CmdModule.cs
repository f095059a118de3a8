/*
 * Registers the GET command routes under the "/cmd" path, each reading query values and acting on
 * either a summary set or a per-target ImageScope, both reached through the static WebServer
 * helpers. Summary sets are addressed by IDs that begin with "SUM-", and the two route handlers
 * that accept either kind of ID use that prefix to choose between them. Target scopes are created
 * by /newtarget and /resettrace and stored in WebServer.WebView.Targets under their CollectorID,
 * and /close removes them from it. Every handler except /updateParam ends by passing the affected
 * scope, set or both to WebServer.GetResponse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Nancy;
using Seldevel.Controller;
using IxdaRex;
using Nancy.Security;
using Seldevel.Model;
using Seldevel.Settings;
using System.IO;
using System.Net;
using NGraphics;
using WebInterface;
using System.Xml.Serialization;
using Seldevel.Plugins;
using System.Windows.Threading;
using NAudio.Wave;
using WebInterface.Modules;
using Newtonsoft.Json.Linq;
using Nancy.Helpers;
namespace WebInterface.Modules
{
    public class CmdModule : NancyModule
    {
        /// <summary>
        /// StringWriter reports UTF-16 by default, so XML writers that read this property would
        /// declare utf-16; overriding it makes them declare utf-8 instead.
        /// </summary>
        public  class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
        /// <summary>
        /// The base path prefixes every route below, so "/newsummary" is served at
        /// "/cmd/newsummary".
        /// </summary>
        public CmdModule() : base("/cmd")
        {
            // Creates a summary named by the "name" query value, optionally adds one host to it,
            // then reads the new set back by its "SUM-" key so the response carries the stored
            // set.
            Get["/newsummary"] = parameters =>
            {
                var address = Request.Query["name"];

                IHost host = null;
                ImageScope serv = null;
                // The same addhost value feeds both lookups: the scope supplies the CollectorID
                // and the host supplies the HostID that together identify the entry. A missing or
                // empty addhost leaves host null, so no entry is added.
                if (!string.IsNullOrEmpty(Request.Query["addhost"]))
                {
                    serv = WebServer.GetVMforCollector(Request.Query["addhost"]);
                    host = WebServer.GetHost(serv, Request.Query["addhost"]);
                }
                ISummary summary = WebServer.PingServer.CreateNewSummary(address);
                if (host!= null) summary.AddHost(serv.CollectorID, host.HostID);

                // The lookup key is "SUM-" joined to the session derived from the summary's
                // UniqueID; for example, a session of "abc" gives the key "SUM-abc".
                return WebServer.GetResponse(null, WebServer.GetSummary("SUM-" + WebServer.SessionFromGuid(summary.UniqueID)), Request, true);
            };
            // Resolves the "host" value the same way as /newsummary and passes its collector and
            // host IDs to ChangePage on the set named by ID. Without a host the set is returned
            // unchanged.
            Get["/addhost"] = parameters =>
            {
                IHost host = null;
                ImageScope serv = null;
                if (!string.IsNullOrEmpty(Request.Query["host"]))
                {
                    serv = WebServer.GetVMforCollector(Request.Query["host"]);
                    host = WebServer.GetHost(serv, Request.Query["host"]);
                }

                NetworkSet set = WebServer.GetSummary(Request.Query["ID"]);
                if (host != null) set.ChangePage(serv.CollectorID, host.HostID);
                return WebServer.GetResponse(null, set, Request, true);
            };
            Get["/removefromsummary"] = parameters =>
            {
                IHost host = null;
                ImageScope serv = null;
                if (!string.IsNullOrEmpty(Request.Query["host"]))
                {
                    serv = WebServer.GetVMforCollector(Request.Query["host"]);
                    host = WebServer.GetHost(serv, Request.Query["host"]);
                }
                NetworkSet set = WebServer.GetSummary(Request.Query["ID"]);
                // FindMethod looks up the set's entry for this collector and host pair, and only a
                // non-null result is passed on. An unknown pair leaves the set as it was.
                if (host != null)
                {
                    AspectOptions te = set.FindMethod(serv.CollectorID, host.HostID);
                    if (te != null)
                    {
                        set.AttachTemplate(te);
                    }
                }
                return WebServer.GetResponse(null, set, Request, true);
            };
            Get["/renamesummary"] = parameters =>
            {
                // The name stays dynamic, so its conversion to the type of Name happens at runtime
                // during the assignment. This route omits GetResponse's final argument and so uses
                // its default.
                dynamic name = Request.Query["name"];
                var set = WebServer.GetSummary(Request.Query["ID"]);
                set.Name = name;

                return WebServer.GetResponse(null, set, Request);
            };
            Get["/closesummary"] = parameters =>
            {
                NetworkSet set = WebServer.GetSummary(Request.Query["ID"]);
                // An unknown ID skips the delete, and the request still gets the same empty
                // response.
                if (set != null)
                    WebServer.PingServer.DeleteSummary(set.UniqueID);

                return WebServer.GetResponse(null, null, Request, true);
            };
            // /StopTrace and /resumetrace share one shape: an empty ID returns a response with no
            // scope, and any other ID calls a single method on the scope found for it.
            Get["/StopTrace"] = parameters =>
            {
                ImageScope manager = null;
                string ID = Request.Query["ID"];
                if (ID != "")
                {
                    manager = WebServer.GetVMforCollector(ID);
                    manager.ConnectPlugin();
                }
                return WebServer.GetResponse(manager, null, Request, true);
            };
            Get["/resumetrace"] = parameters =>
            {
                ImageScope manager = null;
                string ID = Request.Query["ID"];
                if (ID != "")
                {
                    manager = WebServer.GetVMforCollector(ID);
                    manager.EditPciture();
                }
                return WebServer.GetResponse(manager, null, Request, true);
            };
            // Rebuilds a target: the existing scope is unregistered, its OriginalTarget is parsed
            // again, a fresh trace is created and a new ImageScope is added to Targets.
            Get["/resettrace"] = parameters =>
            {
                ImageScope manager = null;
                string ID = Request.Query["ID"];
                if (ID != "")
                {
                    ImageScope sessRemember = WebServer.GetVMforCollector(ID);
                    manager = sessRemember;
                    // OriginalTarget is read before unregistering, because it is the only input
                    // used to recreate the trace.
                    string OrgTarget = sessRemember.OriginalTarget;
                    sessRemember.UnregisterServer(true);
                    sessRemember = null;
                    var item = MenuItemInfo.ClosePackage(OrgTarget);
                    var address = item.IPAddress;
                    // When PublishProject holds for the parsed address, a second address is
                    // derived from the item. If it holds for that one too, the handler throws
                    // instead of creating a trace.
                    if (BookmarkType.PublishProject(address))
                    {
                        address = SymbolTable.EnableContext(item);
                        if (BookmarkType.PublishProject(address))
                        {
                            throw new Exception("Couldn't resolve '" + OrgTarget + "' to IP");
                        }
                    }
                    // CreateNewTrace returns a string ID, which is used to fetch the collector
                    // that the new scope wraps.
                    string t = WebServer.PingServer.CreateNewTrace(item.RebuildMenu, address, item.Hostname, null, new TimeSpan(), null, true);
                    var c = WebServer.PingServer.GetCollectorByID(t);
                    // The Toolbar lambda runs its first argument at once on the calling thread and
                    // ignores the second.
                    manager = new ImageScope(WebServer.PingServer, WebServer.Connection.LicenseService, DisplaySettings.GetDefaults(), GeneralSettings.GetDefaults(), WebServer.TargetColDefs.EnableContext(), new Toolbar((x,y) => { x(); }));
                    manager.InsertSelection(c);
                    // Registering the scope under its CollectorID is what lets later requests that
                    // carry this ID reach it.
                    WebServer.WebView.Targets.Add(manager.CollectorID, manager);
                    return WebServer.GetResponse(manager, null, Request, true);
                }
                return WebServer.GetResponse(manager, null, Request, true);
            };
            Get["/close"] = parameters =>
            {
                ImageScope manager = null;
                string ID = Request.Query["ID"];
                if (ID != "")
                {
                    ImageScope sessRemember = WebServer.GetVMforCollector(ID);
                    manager = sessRemember;
                    string OrgTarget = sessRemember.OriginalTarget;
                    // The scope is taken out of Targets before it is unregistered; the returned
                    // response carries neither scope nor set.
                    WebServer.WebView.Targets.Remove(manager.CollectorID);
                    sessRemember.UnregisterServer(true);
                    sessRemember = null;
                }
                return WebServer.GetResponse(null, null, Request, true);
            };
            // Follows the same resolve, create and register steps as /resettrace, but without
            // touching any existing scope.
            Get["/newtarget"] = parameters =>
            {
                string target = Request.Query["target"];
                var item = MenuItemInfo.ClosePackage(target);
                var address = item.IPAddress;
                if (BookmarkType.PublishProject(address))
                {
                    address = SymbolTable.EnableContext(item);
                    if (BookmarkType.PublishProject(address))
                    {
                        throw new Exception("Couldn't resolve '" + target + "' to IP");
                    }
                }
                string t = WebServer.PingServer.CreateNewTrace(item.RebuildMenu, address, item.Hostname, null, new TimeSpan(), null, true);
                var c = WebServer.PingServer.GetCollectorByID(t);
                ImageScope imageScope = new ImageScope(WebServer.PingServer, WebServer.Connection.LicenseService, DisplaySettings.GetDefaults(), GeneralSettings.GetDefaults(), WebServer.TargetColDefs.EnableContext(), new Toolbar((x, y) => { x(); }));
                imageScope.InsertSelection(c);
                WebServer.WebView.Targets.Add(imageScope.CollectorID, imageScope);
                return WebServer.GetResponse(imageScope, null, Request, true);
            };

            Get["/updateParam"] = parameters =>
            {
                ImageScope manager = null;
                string ID = Request.Query["ID"];
                if (ID != "")
                {
                    // The "SUM-" prefix decides whether ID names a summary set or a target scope.
                    // A summary accepts only FocusPeriod and TimeGraphTime.
                    if (ID.StartsWith("SUM-"))
                    {
                        var set = WebServer.GetSummary(ID);
                        if (!string.IsNullOrEmpty(Request.Query["FocusPeriod"]))
                        {
                            // FocusPeriod is read as seconds and TimeGraphTime as minutes; for
                            // example, FocusPeriod=30 gives 30 s and TimeGraphTime=5 gives 5 min.
                            set.ahb.FocusPeriod = TimeSpan.FromSeconds(Request.Query["FocusPeriod"]);
                        }
                        if (!string.IsNullOrEmpty(Request.Query["TimeGraphTime"]))
                        {
                            set.ahb.TimeGraphPeriod = TimeSpan.FromMinutes(Request.Query["TimeGraphTime"]);
                        }
                        return WebServer.GetResponse(null, set, Request, true);
                    }
                    manager = WebServer.GetVMforCollector(ID);
                    if (manager != null)
                    {
                        if (!string.IsNullOrEmpty(Request.Query["ConfigurationID"]))
                        {
                         manager.SetConfiguration(Request.Query["ConfigurationID"]);
                        }
                        if (!string.IsNullOrEmpty(Request.Query["Interval"]))
                        {
                            manager.SetTraceInterval( Request.Query["Interval"]);
                        }
                        if (!string.IsNullOrEmpty(Request.Query["FocusPeriod"]))
                        {
                            // For a target, FocusPeriod is set on both ahb and agy, whereas
                            // TimeGraphTime below is set only on ahb.
                            manager.ahb.FocusPeriod = TimeSpan.FromSeconds(Request.Query["FocusPeriod"]);
                            manager.agy.FocusPeriod = TimeSpan.FromSeconds(Request.Query["FocusPeriod"]);
                        }
                        if (!string.IsNullOrEmpty(Request.Query["TimeGraphTime"]))
                        {
                            manager.ahb.TimeGraphPeriod = TimeSpan.FromMinutes(Request.Query["TimeGraphTime"]);
                        }
                        return WebServer.GetResponse(manager, null, Request, true);
                    }
                }
                // An empty ID, or one with no matching scope, returns an empty string rather than
                // a GetResponse result.
                return "";
            };
            // Looks up the set or scope named by ID, using the "SUM-" prefix to choose, and
            // returns it unchanged; an empty ID returns both as null.
            Get["/"] = parameters =>
            {
                string ID = Request.Query["ID"];
                ImageScope manager = null;
                NetworkSet set = null;
                if (ID != "")
                {
                    if (ID.StartsWith("SUM-"))
                    {
                        set = WebServer.GetSummary(ID);

                    }
                    else
                    {
                        manager = WebServer.GetVMforCollector(ID);
                    }
                }
                return WebServer.GetResponse(manager , set, Request, true);
            };
        }
    }
}
