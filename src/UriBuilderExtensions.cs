using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// Adds query-string arguments to a UriBuilder (EditorInvoker's licence request).
    /// </summary>
    internal static class UriBuilderExtensions
    {
        internal static void AppendToPath(this UriBuilder builder, IDictionary<string, string> arguments)
        {
            var query = string.Join("&", arguments.Select(argument => Uri.EscapeDataString(argument.Key) + "=" + Uri.EscapeDataString(argument.Value ?? string.Empty)));
            var existing = builder.Query.TrimStart('?');
            builder.Query = existing.Length == 0 ? query : existing + "&" + query;
        }
    }
}
