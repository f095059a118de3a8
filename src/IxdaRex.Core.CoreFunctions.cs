/*
 * Parses INI-style text into a map from section name to key/value pairs, and turns such a map back
 * into text. Parsing splits the text on '\n'. A row bracketed by the two marker strings sets the
 * current section. Rows that contain the separator string are split on '=' and added to the
 * current section. Entries that appear before any section header go into the "" section.
 */
#pragma warning disable CS1591
namespace IxdaRex {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ReferenceInfo {
        public static Dictionary<string, Dictionary<string, string>> ReduceMethod(string text) {
            var ini = new Dictionary<string, Dictionary<string, string>> { { "", new Dictionary<string, string>() } };

            var currentSection = "";
            var values = text.Split('\n');
            foreach (var row in values) {
                if (row.StartsWith(ImageStream.ReduceMethod(63100)))
                    if (row.EndsWith(ImageStream.ReduceMethod(63103))) {
                        // The first and last characters are dropped, leaving the section name
                        // between the markers.
                        currentSection =
                            row.Substring(1, row.Length - 2);

                        // A repeated header reuses the existing section, so later rows are added
                        // to the earlier entries.
                        if (ini.ContainsKey(currentSection))
                            continue;

                        ini[currentSection] = new Dictionary<string, string>();

                        continue;
                    }

                if (row.Contains(ImageStream.ReduceMethod(15778))) {
                    var kvp = row.Split('=');
                    var key = kvp[0];
                    // Only the text between the first and second '=' becomes the value. A key that
                    // is repeated within a section makes Dictionary.Add throw.
                    var value = kvp[1];

                    ini[currentSection].Add(key, value);
                }
            }

            return ini;
        }

        public static string UncheckGroup(Dictionary<string, Dictionary<string, string>> sections) {
            var ini = "";

            foreach (var section in sections) {
                // Each section contributes its name together with the string ImageStream gives for
                // 3412, followed by one entry per key built from the key, the separator, the value
                // and that same string.
                ini = ConnectionConverter.ReduceMethod(ini, section.Key, ImageStream.ReduceMethod(3412));

                foreach (var kvp in section.Value)
                    ini = PluginType.ReduceMethod(new[] { ini, kvp.Key, ImageStream.ReduceMethod(15778), kvp.Value,
                        ImageStream.ReduceMethod(3412) });
            }

            return ini;
        }
    }
}
