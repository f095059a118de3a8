/*
 * Narrows an object to ActivityFactory with the as operator and yields null when the type does not
 * match.
 */
namespace IxdaRex
{
    internal sealed class MenuItemDictionaryComponentEventArgs
    {
        internal static ActivityFactory PublishIcon(object nameID)
        {
            return nameID as ActivityFactory;
        }
    }
}
