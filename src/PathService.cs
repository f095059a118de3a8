/*
 * Fills a UriBuilder's query string from an object's public properties or from a dictionary. Every
 * path ends in the object-valued dictionary overload, which replaces any existing query with
 * escaped pairs joined by a separator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxdaRex;

public static class PathService
{
    public static void SetQuery(this System.UriBuilder urlBuilder, object queryParamsObject)
    {
        var self = new ClientTree
        {
            emisor = queryParamsObject
        };

        // Reads each property that passes the ProcessHelperDeviceStream filter through ClientTree,
        // then drops null values so the last overload never calls ToString on null.
        var queryParams = self.emisor.GetType().GetTypeInfo().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
            .Where(p => ProcessHelperDeviceStream.ReduceMethod(p.GetIndexParameters()) == 0)
            .ToDictionary(
                p => p.Name,
                self.GetPropertyValue)
            .Where(kvp => kvp.Value != null)
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        // The cast routes the call to the dictionary overload instead of back into this one.
        urlBuilder.SetQuery((IDictionary<string, object>)queryParams);
    }

    public static void SetQuery(this System.UriBuilder urlBuilder, IDictionary<string, string> pathParameters)
    {
        urlBuilder.SetQuery(pathParameters.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value));
    }

    public static void SetQuery(this System.UriBuilder urlBuilder, IDictionary<string, object> queryParams)
    {
        // Only values go through Uri.EscapeDataString; keys are used as given.
        urlBuilder.Query = string.Join(ImageStream.ReduceMethod(1583),
            queryParams.Select(kvp => ConnectionConverter.ReduceMethod(kvp.Key, ImageStream.ReduceMethod(15778), System.Uri.EscapeDataString(kvp.Value.ToString()))));
    }

    private class ClientTree
    {
        public object? emisor;

        public object? GetPropertyValue(System.Reflection.PropertyInfo c)
        {
            return c.GetValue(emisor, ClientStackDeviceStream.Value);
        }
    }
}
