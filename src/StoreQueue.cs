/*
 * Builds service URIs from a root URI, keeping its host and port while setting a path from a
 * format template and a query from the supplied values. resolvedPath is the shared first format
 * argument for every template. The plain and path variants take the scheme from rootUrl. The
 * stamped variants instead pick one of two fixed schemes and add a timestamp parameter. The path
 * and route variants use a different pair of key names for the first two values.
 */
using System.Collections.Generic;

namespace IxdaRex;

public static class StoreQueue
{
    private const bool condWrite = true;

    private static string resolvedPath = ImageStream.ReduceMethod(1578);

    #region URLS

    /// <summary>
    /// Fixed values go in first, and otherOptions then overwrite any key they repeat, with the last
    /// duplicate winning. A null otherOptions is skipped.
    /// </summary>
    public static System.Uri BuildUri(System.Uri rootUrl, string eventVal, string tokenStorage,
        string newData,
        string isExtractable, params (string param, object value)[] otherOptions)
    {
        var symb = rootUrl.Scheme;

        // Falls back to a fixed scheme when rootUrl reports none.
        if (string.IsNullOrEmpty(symb))
        {
            symb = ImageStream.ReduceMethod(903);
        }

        var pars = new Dictionary<string, object>
        {
            { ImageStream.ReduceMethod(1204), eventVal },
            { ImageStream.ReduceMethod(1239), tokenStorage },
            { ImageStream.ReduceMethod(1262), newData }
        };

        if (otherOptions != null)
        {
            foreach (var u in otherOptions)
            {
                pars[u.param] = u.value;
            }
        }

        // isExtractable fills the template's second placeholder, after resolvedPath.
        var kb = new System.UriBuilder( /*scheme*/
            symb, rootUrl.Host,
            rootUrl.Port,
            string.Format(ImageStream.ReduceMethod(1283), resolvedPath, isExtractable));
        kb.SetQuery(pars);

        return kb.Uri;
    }

    public static System.Uri BuildPathUri(System.Uri rootUrl, string eventVal, string tokenStorage,
        string newData,
        string isExtractable)
    {
        var symb = rootUrl.Scheme;

        if (string.IsNullOrEmpty(symb))
        {
            symb = ImageStream.ReduceMethod(903);
        }

        var kb = new System.UriBuilder(symb, rootUrl.Host, rootUrl.Port,
            string.Format(ImageStream.ReduceMethod(1322), resolvedPath, isExtractable));
        kb.SetQuery(
            new Dictionary<string, object>
            {
                { ImageStream.ReduceMethod(1363), eventVal },
                { ImageStream.ReduceMethod(1400), tokenStorage },
                { ImageStream.ReduceMethod(1262), newData }
            });

        return kb.Uri;
    }

    public static System.Uri BuildStampedUri(System.Uri rootUrl, string eventVal,
        string tokenStorage,
        string newData, long timestamp)
    {
        // The scheme is one of two fixed values, chosen by comparing rootUrl.Scheme with a
        // constant. Host and port still come from rootUrl unchanged.
        var kb = new System.UriBuilder(
            AspectTable.ReduceMethod(rootUrl.Scheme, ImageStream.ReduceMethod(894))
                ? ImageStream.ReduceMethod(1432)
                : ImageStream.ReduceMethod(1425),
            rootUrl.Host,
            rootUrl.Port, string.Format(ImageStream.ReduceMethod(1437), resolvedPath));
        // The long timestamp becomes text through the ToString call in SetQuery.
        kb.SetQuery(
            new Dictionary<string, object>
            {
                { ImageStream.ReduceMethod(1204), eventVal },
                { ImageStream.ReduceMethod(1239), tokenStorage },
                { ImageStream.ReduceMethod(1262), newData },
                { ImageStream.ReduceMethod(1482), timestamp },
            });
        return kb.Uri;
    }

    public static System.Uri BuildStampedRouteUri(System.Uri rootUrl, string eventVal,
        string tokenStorage,
        string newData, long timestamp)
    {
        // Uses the same scheme choice as BuildStampedUri, but the template and the first two key
        // names differ.
        var kb = new System.UriBuilder( /*scheme*/
            AspectTable.ReduceMethod(rootUrl.Scheme, ImageStream.ReduceMethod(894))
                ? ImageStream.ReduceMethod(1432)
                : ImageStream.ReduceMethod(1425),
            rootUrl.Host,
            rootUrl.Port, string.Format(ImageStream.ReduceMethod(1531), resolvedPath));
        kb.SetQuery(
            new Dictionary<string, object>
            {
                { ImageStream.ReduceMethod(1363), eventVal },
                { ImageStream.ReduceMethod(1400), tokenStorage },
                { ImageStream.ReduceMethod(1262), newData },
                { ImageStream.ReduceMethod(1482), timestamp },
            });

        return kb.Uri;
    }

    #endregion
}
