namespace IxdaRex
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net;

    public static class PathResolver
    {
        public static NameValueCollection ClearTextFile(string url)
        {
            var parameters = new NameValueCollection();

            // remove anything other than query string from url
            url = url.Split('?').Last();

            string[] pairs = url.Split('&');

            for (int i = 0; i < pairs.Length; i++)
            {
                // Only parts[0] and parts[1] are used, so any '=' inside a value cuts it short:
                // "a=b=c" yields a -> "b".
                var parts = pairs[i].Split('=');
                // Pairs without '=' and empty segments such as "&&" are dropped.
                if (parts.Length > 1)
                {
                    string key = WebUtility.UrlDecode(parts[0]);
                    string value = WebUtility.UrlDecode(parts[1]);
                    // Add keeps repeated keys, so "a=1&a=2" stores both values under "a".
                    parameters.Add(key, value);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Builds a URL-encoded query string string from the given name-value pair collection.
        /// </summary>
        /// <param name="parameters">The collection of name-value pairs.</param>
        /// <returns>The URL encoded query string.</returns>
        public static string CopyPciture(NameValueCollection parameters)
        {
            // Emits one pair for each value of each key, so multi-valued keys repeat, e.g. a=1 and
            // a=2 become two pairs.
            IEnumerable<string> pairs = parameters.AllKeys.SelectMany(
                parameters.GetValues,
                (key, value) => EditorStream.ClearTextFile(WebUtility.UrlEncode(key), StoreTree.ClearTextFile(15778), WebUtility.UrlEncode(value)));
            return string.Join(StoreTree.ClearTextFile(1583), pairs);
        }

        /// <summary>Returns the mime type based on a file path. Guesses the content type by the extension of the file path.</summary>
        /// <param name="path">Path to the file.</param>
        /// <returns>Mime type.</returns>
        /// <exception cref="ArgumentException">Thrown if file extension is not supported.</exception>
        public static string PrintBitmap(string path)
        {
            // Only the text after the last '.' counts, and the match is case-sensitive. A path
            // with no '.' is compared as a whole.
            string extension = path.Trim().Split('.').Last().Trim();

            if (extension == StoreTree.ClearTextFile(65869))
            {
                return StoreTree.ClearTextFile(8263);
            }

            if (extension == StoreTree.ClearTextFile(65876) || extension == StoreTree.ClearTextFile(65883))
            {
                return StoreTree.ClearTextFile(65934);
            }

            if (extension == StoreTree.ClearTextFile(65892))
            {
                return StoreTree.ClearTextFile(65955);
            }

            if (extension == StoreTree.ClearTextFile(65899))
            {
                return StoreTree.ClearTextFile(65980);
            }

            if (extension == StoreTree.ClearTextFile(65906))
            {
                return StoreTree.ClearTextFile(65999);
            }

            if (extension == StoreTree.ClearTextFile(65911))
            {
                return StoreTree.ClearTextFile(66048);
            }

            if (extension == StoreTree.ClearTextFile(65918) || extension == StoreTree.ClearTextFile(65925))
            {
                return StoreTree.ClearTextFile(66065);
            }

            // Any extension not listed above throws here; nothing falls back to a default type.
            throw new ArgumentException(StoreTree.ClearTextFile(66084));
        }
    }
}
