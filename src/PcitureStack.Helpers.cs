/*
 * Resets a ushort-keyed pair, counts a ReferenceProvider array, matches exceptions by type name,
 * and returns the type handle of JavascriptPacketGen. The classes share nothing.
 */
namespace IxdaRex
{
    internal sealed class PcitureStack
    {
        internal static void ReduceMethod(ref System.Collections.Generic.KeyValuePair<ushort, AssistantDictionary> keywordsList)
        {
            // The key becomes 0 and the value takes its default.
            keywordsList = default(System.Collections.Generic.KeyValuePair<ushort, AssistantDictionary>);
        }
    }
    internal sealed class PcitureType
    {
        internal static nuint ReduceMethod(ReferenceProvider[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
    internal sealed class PluginDesigner
    {
        /// <summary>
        /// The result is returned as dynamic, so callers reach the exception's own members without
        /// a compile-time type. The name test is exact, so a subclass with another name gives null.
        /// </summary>
        internal static dynamic ReduceMethod(object keywordsList)
        {
            // Soft cast by type name (Kestrel 1.x's libuv UvException; later Kestrels have no such
            // type in reach); other exceptions give null.
            return keywordsList is System.Exception exception && exception.GetType().Name == "UvException" ? exception : null;
        }
    }
    internal sealed class PluginProviderDeviceStream
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Seldevel.PacketGenerator.JavascriptPacketGen).TypeHandle;
        }
    }
}
