/*
 * Serves GET /getimage as a PNG chart for one collector. It reads the size and an optional summary
 * from the query and builds a canvas. Under a lock on the collector's ImageScope it sets the
 * panel's time range, finds or stubs the host's entry and draws it through ProcessPath. PNG
 * encoding happens after the lock is released.
 */
using System;
using Nancy;
using Nancy.Extensions;
using Nancy.Responses;

namespace WebInterface.Modules
{
    public class GetImageModule : NancyModule
    {
        public GetImageModule() : base("/getimage")
        {
            Get["/"] = parameters => {
                string ID = Request.Query["ID"];
                ID.Split(new string[] { "_h_" }, StringSplitOptions.RemoveEmptyEntries);
                double imageHeight;
                // A missing or unparsable Height falls back to 100 and Width to 550, so ?Width=abc
                // gives a width of 550.
                imageHeight = double.TryParse(Request.Query["Height"], out imageHeight) ? imageHeight : 100;
                double imageWidth;
                imageWidth = double.TryParse(Request.Query["Width"], out imageWidth) ? imageWidth : 550;
                string raw = Request.Query["summary"];
                IxdaRex.NetworkSet activeNetworkSet = null;
                // An absent or empty summary keeps the collector's own settings. Otherwise the
                // NetworkSet from GetSummary replaces the display settings, collection and panel,
                // while the trace range still comes from the collector.
                if (!string.IsNullOrEmpty(raw))
                {
                    activeNetworkSet = WebServer.GetSummary(raw);
                }
                global::NGraphics.IImageCanvas fromSize = WebServer.CreateNGraphicsCanvas(new global::NGraphics.Size(imageWidth, imageHeight));
                IxdaRex.ImageScope scopeForID = WebServer.GetVMforCollector(ID);
                System.IO.MemoryStream memoryStream3;
                // Locking the shared ImageScope keeps concurrent requests for the same collector
                // from interleaving panel updates and drawing.
                lock (scopeForID)
                {
                    var displaySettings = scopeForID.DisplaySettings;
                    var TraceRange = scopeForID.OrderXmlFile();
                    var collection = scopeForID.TgvmCollection;
                    var NSPanelBM = scopeForID.NSPanelBM;
                    if (activeNetworkSet != null)
                    {
                        displaySettings = activeNetworkSet.DisplaySettings;
                        collection = activeNetworkSet.TgvmCollection;
                        NSPanelBM = activeNetworkSet.NSPanelBM;
                    }
                    NSPanelBM.DefaultFocusPeriod = displaySettings.FocusPeriod;
                    NSPanelBM.FocusPeriod = displaySettings.FocusPeriod;
                    // A zero graph period becomes ten minutes, so the graph always spans some
                    // time.
                    if (NSPanelBM.TimeGraphPeriod.TotalSeconds == 0) NSPanelBM.TimeGraphPeriod = TimeSpan.FromMinutes(10);
                    NSPanelBM.TimeGraphRightTime = TraceRange.End;
                    NSPanelBM.MostRecentTrace = TraceRange.End;
                    NSPanelBM.OldestTrace = TraceRange.Start;
                    var host = WebServer.GetHost(ID);
                    var pageSite = collection.AddSymbol(host);
                    // When AddSymbol yields no entry for the host, SaveStub creates one tied to
                    // the collector ID, so drawing still has a target.
                    if (pageSite == null)
                    {
                        pageSite = collection.SaveStub(host, scopeForID.CollectorID);
                    }
                    pageSite.ViewPeriod = NSPanelBM.TimeGraphPeriod;
                    IxdaRex.MenuAttribute p2e = new IxdaRex.MenuAttribute(null, collection, displaySettings);
                    if (WebServer.CreateNGraphicsCanvas == null) throw new System.Exception("Delegate not assigned for canvas creation for the web interface. Programming Bug.");
                    p2e.ProcessPath(pageSite, fromSize, new NGraphics.Size(imageWidth, imageHeight));
                }
                memoryStream3 = new System.IO.MemoryStream();
                fromSize.GetImage().SaveAsPng(memoryStream3);
                // Rewinding to the start lets the response send the whole PNG instead of nothing.
                memoryStream3.Position = 0;
                return Response.FromStream(memoryStream3, "image/png");
                };
        }
    }
}
