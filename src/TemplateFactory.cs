using System;

namespace IxdaRex
{
    /// <summary>
    /// The type code of a stat's value type, or of a default value.
    /// </summary>
    internal sealed class TemplateFactory
    {
        internal static TypeCode ReduceMethod(Type type)
        {
            return Type.GetTypeCode(type);
        }

        internal static TypeCode ReduceMethod(object value)
        {
            return Convert.GetTypeCode(value);
        }
    }
}
