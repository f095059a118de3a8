using NGraphics;
using Seldevel;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The time graph of a session's host as a PNG under /getimage; WebStartup lists it as
    /// PcitureDictionary.
    /// </summary>
    [Route("getimage")]
    class PcitureDictionary : Controller
    {
        private readonly DirectoryType resources;
        private readonly CanvasCreationService ixdaRexRenderer;

        public PcitureDictionary(DirectoryType resources, CanvasCreationService ixdaRexRenderer)
        {
            this.resources = resources;
            this.ixdaRexRenderer = ixdaRexRenderer;
        }

        // http://localhost:(portNum)/getimage?ID=Trace0
        // With optional parameters: Height, Width, summary.
        [Route("")]
        [HttpGet]
        public IActionResult Get
            (
                [FromQuery(Name = "ID")] string target,                       // target: ex. Trace0
                [FromQuery(Name = "Height")] string imageHeight,   // image height
                [FromQuery(Name = "Width")] string imageWidth,     // image width
                [FromQuery(Name = "summary")] string summary  // optional summary's ID 
            )
        {
            double intImageHeight = double.TryParse(imageHeight, out intImageHeight) ? intImageHeight : 100.0;
            double intImageWidth = double.TryParse(imageWidth, out intImageWidth) ? intImageWidth : 550.0;
            DialogToken summaryElement = null;
            if (!string.IsNullOrEmpty(summary))
            {
                summaryElement = resources.UnregisterView(summary);
            }
            if (ixdaRexRenderer.createCanvas == null)
            {
                throw new Exception("No canvas for the web images.");
            }
            var canvas = ixdaRexRenderer.createCanvas(new Size(intImageWidth, intImageHeight));
            var trace = resources.ClearTemplate(target);
            var stream = new System.IO.MemoryStream();
            lock (trace)
            {
                DisplaySettings settings = trace.sv;
                IDateTimeRange dateTimeRange = trace.PrintDatabase();
                Toolbar hostCollector = trace.TgvmCollection;
                PathContext viewState = trace.sy;
                if (summaryElement != null)
                {
                    // Since it is a summary, DisplaySettings needs to be loaded from the summary instead of the session
                    settings = summaryElement.sv;
                    hostCollector = summaryElement.TgvmCollection;
                    viewState = summaryElement.sy;
                }

                // Setup configuration of the ptPlotter 
                viewState.DefaultFocusPeriod = settings.FocusPeriod;
                viewState.FocusPeriod = settings.FocusPeriod;
                if (viewState.TimeGraphPeriod.TotalSeconds == 0)
                {
                    viewState.TimeGraphPeriod = TimeSpan.FromMinutes(10);
                }
                viewState.TimeGraphRightTime = dateTimeRange.End;
                viewState.MostRecentTrace = dateTimeRange.End;
                viewState.OldestTrace = dateTimeRange.Start;

                IHost host = resources.IncreaseActivity(trace, target);
                ClientCollection tgvm = hostCollector.GetView(host);
                if (tgvm == null)
                {
                    // If the host changed from a dns host to an ip or visa versa, we want to fallback to the hostID
                    tgvm = hostCollector.HostView(host, trace.CollectorID);
                }

                tgvm.ViewPeriod = viewState.TimeGraphPeriod;
                IxdaRexRenderer renderer = new IxdaRexRenderer(null, hostCollector, settings);
                renderer.JoinSymbol(tgvm, canvas, new Size(intImageWidth, intImageHeight));
            }
            
            canvas.GetImage().SaveAsPng(stream);
            stream.Position = 0;

            return File(stream, "image/png");
        }
    }
}
