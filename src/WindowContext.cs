/*
 * Extension methods look up an INI section key with a case-insensitive name match. ReduceMethod
 * only reads the key. UncheckGroup reads it and then removes it from the section. The generic
 * overload also converts the text to T using the invariant culture.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using IxdaRex.Properties;

#pragma warning disable 0618

namespace IxdaRex {
  internal static class WindowContext {
      public static bool ReduceMethod(this IniParser.Model.SectionData section, string keyName, out string value) {
          // Names are compared ignoring case under invariant culture rules, so asking for "path"
          // finds a key stored as "Path".
          IniParser.Model.KeyData keyData = section.Keys.FirstOrDefault(key => key.KeyName.Equals(keyName, StringComparison.InvariantCultureIgnoreCase));

          if (keyData == null) {
              value = null;

              return false;
          }

          value = keyData.Value;

          return true;
      }
      public static bool UncheckGroup(this IniParser.Model.SectionData section, string keyName, out string value) {
          IniParser.Model.KeyData keyData = section.Keys.FirstOrDefault(key => key.KeyName.Equals(keyName, StringComparison.InvariantCultureIgnoreCase));

          if (keyData == null) {
              value = null;

              return false;
          }

          // The key is removed by its stored name rather than the requested one, so a case
          // difference still matches. The value is then read from the keyData that was already
          // fetched.
          var result = section.Keys.RemoveKey(keyData.KeyName);

          value = keyData.Value;

          return true;
      }
      public static bool UncheckGroup<T>(this IniParser.Model.SectionData section, string keyName, out T value) {
          if (section.UncheckGroup(keyName, out string text)) {
              // A missing key returns false with default(T). Text that cannot be converted throws
              // instead, after the key has already been removed.
              value = (T) Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);

              return true;
          }

          value = default;

          return false;
      }
  }

}
