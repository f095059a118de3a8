/*
 * Keeps one static SMTPSetupException instance as a stored value rather than a thrown one; it
 * starts out null.
 */
namespace IxdaRex {
    using Seldevel.Alerts;


    internal sealed class RegistrySerializerVectorSettings {
        
        internal static SMTPSetupException wrapperCount;
    }
}
