/*
 * Keeps one assembly-wide static array of DataGridDeviceRow entries, which starts out null.
 */
namespace IxdaRex {
    using MethodLayout;


    internal sealed class ProcessConverterVectorSettings {
        
        internal static DataGridDeviceRow[] wrapperCount;
    }
}
