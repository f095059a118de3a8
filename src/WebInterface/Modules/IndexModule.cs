/*
 * Serves the site root by rendering the "index" view for GET /.
 */
using Nancy;

namespace WebInterface.Modules
{
    public class IndexModule : NancyModule
    {
        public IndexModule()
        {
            Get["/"] = parameters =>
            {
                return View["index"];
            };
        }
    }
}
