/*
 * Keeps one assembly-wide static array of reflected FieldInfo entries, which starts out null.
 */
namespace IxdaRex {
    using System.Reflection;


    internal sealed class ProcessManagerVectorSettings {
        
        internal static FieldInfo[] wrapperCount;
    }
}
