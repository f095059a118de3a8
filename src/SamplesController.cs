using Seldevel;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;

namespace IxdaRex
{
    [Route("getsampledata")]
    class SamplesController : Controller
    {
        private readonly DirectoryType resources;

        public SamplesController(DirectoryType resources)
        {
            this.resources = resources;
        }


        // http://localhost:(portNum)/getsampledata?ID=Trace0
        [HttpGet]
        [Route("")]
        public IActionResult Get([FromQuery(Name = "ID")] string target)
        {
            var trace = resources.FindSessionContext(target);
            lock (trace)
            {
                var stream = new MemoryStream();
                trace.WriteSamples(stream, -1, default(DateTime), default(DateTime)).Wait();
                stream.Position = 0;
                return File(stream, "text/plain", trace.TargetHost.PreferredName + ".csv");
            }
        }
    }
}
