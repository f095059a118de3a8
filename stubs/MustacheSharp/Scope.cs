// Stand-in for mustache-sharp (not served by any registry): the data a template is rendered against, looked up by
// dotted key (Host.PreferredName reads the property Host, then its property PreferredName).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Mustache
{
    public sealed class Scope
    {
        private readonly object source;

        internal Scope(object source)
        {
            this.source = source;
        }

        internal object Find(string key)
        {
            object current = source;
            foreach (var member in key.Split('.'))
            {
                if (current == null)
                    throw new KeyNotFoundException(string.Format("The key {0} could not be found.", key));
                if (current is IDictionary dictionary)
                {
                    if (!dictionary.Contains(member))
                        throw new KeyNotFoundException(string.Format("The key {0} could not be found.", key));
                    current = dictionary[member];
                    continue;
                }
                var type = current.GetType();
                var property = type.GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    current = property.GetValue(current);
                    continue;
                }
                var field = type.GetField(member, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                    throw new KeyNotFoundException(string.Format("The key {0} could not be found.", key));
                current = field.GetValue(current);
            }
            return current;
        }
    }
}
