/*
 * Holds one static ControlFactory slot that any code in the assembly can reach; it keeps its
 * default value until something assigns it.
 */
namespace IxdaRex
{
    class ActivatorAttributeDeviceStream
    {
        internal static ControlFactory keywordsList;
    }
}
