/*
 * Returns the runtime type handle of SettingAttribute, fixed at compile time by typeof.
 */
namespace IxdaRex
{
    internal sealed class ControlStack
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(Seldevel.Settings.SettingAttribute).TypeHandle;
    }
}
