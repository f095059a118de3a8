using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// Query-string arguments of a UriBuilder (EditorInvoker's licence request, StoreQueue's hub requests).
    /// </summary>
    internal static class UriBuilderExtensions
    {
        internal static void AppendToPath(this UriBuilder builder, IDictionary<string, string> arguments)
        {
            var query = string.Join("&", arguments.Select(argument => Uri.EscapeDataString(argument.Key) + "=" + Uri.EscapeDataString(argument.Value ?? string.Empty)));
            var existing = builder.Query.TrimStart('?');
            builder.Query = existing.Length == 0 ? query : existing + "&" + query;
        }

        /// <summary>
        /// Replaces the query with these arguments, each value as text (StoreQueue's hub requests).
        /// </summary>
        internal static void SetQuery(this UriBuilder builder, IDictionary<string, object> arguments)
        {
            builder.Query = string.Join("&", arguments.Select(argument => Uri.EscapeDataString(argument.Key) + "=" + Uri.EscapeDataString(Convert.ToString(argument.Value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty)));
        }
    }
}
