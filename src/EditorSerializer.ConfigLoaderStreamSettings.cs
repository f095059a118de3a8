namespace IxdaRex
{
    /// <summary>
    /// Returns the runtime type handle of BeforeSerialize through typeof.
    /// </summary>
    internal sealed class ConfigLoaderStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(Remoting.BeforeSerialize).TypeHandle;
    }
}
