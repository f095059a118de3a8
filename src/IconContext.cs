/*
 * Casts an object to DeviceOptions, throwing InvalidCastException on any other type.
 */
namespace IxdaRex
{
    sealed class IconContext
    {
        internal static DeviceOptions ReduceMethod (object keywordsList)
        {
            return (DeviceOptions)keywordsList;
        }
    }
}
