/*
 * Keeps one static Task that yields an ILicense when awaited, and stays null until assigned.
 */
namespace IxdaRex {
    using System.Threading.Tasks;
    using Seldevel.Licensing;


    internal sealed class TemplateCollectionVectorSettings {
        
        internal static Task<ILicense> wrapperCount;
    }
}
