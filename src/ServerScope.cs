using System;

namespace IxdaRex
{
    /// <summary>
    /// The web form of a summary's unique ID: a GUID loses its dashes, so it can stand in an HTML
    /// element ID; any other ID stays as it is. ReduceMethod turns the web form back.
    /// </summary>
    internal static class ServerScope
    {
        internal static string UncheckGroup(string uniqueId)
        {
            return Guid.TryParse(uniqueId, out Guid guid) ? guid.ToString("N") : uniqueId;
        }

        internal static string ReduceMethod(string webId)
        {
            return Guid.TryParseExact(webId, "N", out Guid guid) ? guid.ToString() : webId;
        }
    }
}
