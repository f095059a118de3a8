// Stand-in for the ExposedObject library (not served by any registry here): a dynamic object whose
// member reads reach the wrapped object's fields and properties, private ones included.
using System.Dynamic;
using System.Reflection;

namespace ExposedObject
{
    public class Exposed : DynamicObject
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly object value;

        private Exposed(object value)
        {
            this.value = value;
        }

        public static dynamic From(object value)
        {
            return new Exposed(value);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            for (var type = value.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(binder.Name, Members | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    result = property.GetValue(value, null);
                    return true;
                }
                FieldInfo field = type.GetField(binder.Name, Members | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    result = field.GetValue(value);
                    return true;
                }
            }
            result = null;
            return false;
        }
    }
}
