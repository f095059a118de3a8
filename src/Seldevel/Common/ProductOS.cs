/*
 * Target operating systems with explicit values; NotSpecified is 0, the default.
 */
namespace Seldevel.Common
{
    public enum ProductOS
    {
        NotSpecified = 0,
        Windows = 1,
        Mac = 2,
        iOS = 3,
        Android = 4
    }
}
