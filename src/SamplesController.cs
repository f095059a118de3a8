/*
 * Returns a session's samples as a downloadable .pp2 file under /getsampledata. ClearTemplate
 * gives the session for the ID, FindEmulator writes into a memory stream, and the file is named
 * after the session's host.
 */
using Seldevel;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;

namespace IxdaRex
{
    /// <summary>
    /// A session's samples as a session file (the engine's SavePP2) under /getsampledata;
    /// WebStartup lists it as TemplateLoader.
    /// </summary>
    [Route("getsampledata")]
    class TemplateLoader : Controller
    {
        private readonly DirectoryType resources;

        public TemplateLoader(DirectoryType resources)
        {
            this.resources = resources;
        }


        // http://localhost:(portNum)/getsampledata?ID=Trace0
        [HttpGet]
        [Route("")]
        public IActionResult Get([FromQuery(Name = "ID")] string target)
        {
            var trace = resources.ClearTemplate(target);
            // PcitureDictionary.Get also locks the session, so an image and a download of one
            // session never run at the same time.
            lock (trace)
            {
                var stream = new System.IO.MemoryStream();
                trace.FindEmulator(stream, -1, default(DateTime), default(DateTime)).Wait();
                // Rewinding lets File send the stream from its first byte.
                stream.Position = 0;
                return File(stream, "application/pp2", trace.TargetHost.PreferredName + ".pp2");
            }
        }
    }
}
