/*
 * Holds one shared static Task that yields an ILicense, null until assigned.
 */
using System.Threading.Tasks;
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class PageFactoryComponentEventArgs
    {
        internal static Task<ILicense> nameID;
    }
}
