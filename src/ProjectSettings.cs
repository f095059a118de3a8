using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// Reads "key=value" lines into a dictionary; the value is everything after the first '='.
    /// Lines without '=' are skipped, and a later line wins over an earlier one with the same key.
    /// </summary>
    internal static class ProjectSettings
    {
        internal static Dictionary<string, string> ReduceMethod(string text)
        {
            var values = new Dictionary<string, string>();
            if (text == null)
                return values;
            foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                    values[line.Substring(0, split)] = line.Substring(split + 1);
            }
            return values;
        }
    }
}
