/*
 * Holds form metadata in FormService and adds extension methods that look up INI section keys by
 * name, ignoring case under invariant rules, and return the raw value through an out parameter
 * with a found flag. ClearTextFile only reads the value, while CopyPciture also deletes the
 * matched key from the section, and its generic overload turns that deleted text into the
 * requested type.
 */
using System;
using System.Globalization;
using System.Linq;
using IniParser.Model;

namespace IxdaRex
{
    public class FormService
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ComponentOptions Level { get; set; }
        public bool Ignored { get; set; }
        public string Link { get; set; }
    }

    internal static class TreeNodeManager
    {
        public static bool ClearTextFile(this SectionData section, string key, out string value)
        {
            // FirstOrDefault takes the earliest match, so if two keys differ only in case, the
            // first one listed wins.
            KeyData keyData = section.Keys.FirstOrDefault(entry => entry.KeyName.Equals(key, StringComparison.InvariantCultureIgnoreCase));

            if (keyData == null)
            {
                value = null;

                return false;
            }

            value = keyData.Value;

            return true;
        }

        public static bool CopyPciture(this SectionData section, string key, out string value)
        {
            KeyData keyData = section.Keys.FirstOrDefault(entry => entry.KeyName.Equals(key, StringComparison.InvariantCultureIgnoreCase));

            if (keyData == null)
            {
                value = null;

                return false;
            }

            // Removal uses the stored key name rather than the caller's spelling, so a lookup as
            // "NAME" still deletes "Name".
            bool removed = section.Keys.RemoveKey(keyData.KeyName);

            value = keyData.Value;

            return true;
        }

        public static bool CopyPciture<T>(this SectionData section, string key, out T value)
        {
            // On success the key is already gone from the section; a failed conversion then throws
            // with the key lost. Conversion uses the invariant culture, so "1.5" for a double
            // reads the same on every machine.
            if (CopyPciture(section, key, out string text))
            {
                value = (T) Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);

                return true;
            }

            // With no key, default(T) gives null for reference types and 0 for int.
            value = default(T);

            return false;
        }
    }
}
