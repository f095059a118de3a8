/*
 * Serves GET /getsampledata as a file download. Under a lock on the collector's ImageScope it
 * blocks until OpenActivity has written into a memory stream, then returns that stream as an
 * attachment.
 */
using Nancy;
using Nancy.Helpers;
using Nancy.Responses;

namespace WebInterface.Modules
{
    public class GetSampleDataModule : NancyModule
    {
        public GetSampleDataModule() : base("/getsampledata")
        {
            Get["/"] = parameters => {
                IxdaRex.ImageScope vmforCollector = WebServer.GetVMforCollector((string)Request.Query["ID"]);
                lock (vmforCollector)
                {
                    var target = new System.IO.MemoryStream();
                    vmforCollector.OpenActivity(target, WebServer.PP2MachineInfo,
                        WebServer.PP2Platform, WebServer.PP2os, WebServer.PP2build, -1).Wait();
                    target.Position = 0;
                    // The preferred host name is URL-encoded so that characters such as spaces
                    // don't break the header value; "my host" becomes "my+host.pp2".
                    string filename = HttpUtility.UrlEncode(vmforCollector.TargetHost.PreferredName) + ".pp2";
                    var response = Response.FromStream(target, "application/pp2");
                    response.Headers.Add("Content-Disposition", "attachment; filename=" + filename);
                    return response;
                }
            };
        }
    }
}
