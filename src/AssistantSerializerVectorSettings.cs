using System.Reflection;

namespace IxdaRex
{
    sealed class AssistantSerializerVectorSettings
    {
        /// <summary>
        /// Returns null when the object is not a MethodInfo, rather than throwing.
        /// </summary>
        internal static MethodInfo SplitSymbol(object wrapperCount)
        {
            return wrapperCount as MethodInfo;
        }
    }

}
