/*
 * Serves an HTTP GET on the getsampledata route: it looks up a generator by the ID query value,
 * has it write into memory, and returns that memory as a file.
 */
using System;
using System.Net.NetworkInformation;
using Microsoft.AspNetCore.Mvc;

namespace IxdaRex
{
    [Route("getsampledata")]
    class GroupSet : Controller
    {
        StoreSettings settings;

        public GroupSet(StoreSettings settings)
        {
            this.settings = settings;
        }

        [HttpGet, Route("")]
        public IActionResult ClearTextFile([FromQuery(Name = "ID")]string id)
        {
            var generator = this.settings.BatchBuildPage(id);
            lock (generator)
            {
                var stream = new System.IO.MemoryStream();
                generator.LoadPane(stream, -1, default(DateTime), default(DateTime)).Wait();

                // File reads from the stream's current position, so without rewinding after the
                // write the response would be empty.
                stream.Position = 0;

                return File(stream, StoreTree.ClearTextFile(8282),
                    StoreStack.ClearTextFile(generator.TargetHost.PreferredName, StoreTree.ClearTextFile(8313)));
            }
        }
    }
}
