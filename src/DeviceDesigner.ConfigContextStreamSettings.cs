/*
 * Casts an object to MethodInfo with as, returning null for null or non-MethodInfo input.
 */
namespace IxdaRex
{
    internal sealed class ConfigContextStreamSettings
    {
        internal static System.Reflection.MethodInfo ClearTextFile(object currentWrapper) => currentWrapper as System.Reflection.MethodInfo;
    }
}
