/*
 * Attribute that holds an optional default value as a string; the parameterless constructor leaves
 * DefaultValue null.
 */
namespace Seldevel.Common {
    using System;

    public class SerializableSetting : Attribute {
        public string DefaultValue;

        public SerializableSetting(string defaultValue) {
            DefaultValue = defaultValue;
        }

        public SerializableSetting() {
        }
    }
}
