/*
 * Narrows an object to FunctionSerializer with the as operator, so a null input or any other type
 * yields null.
 */
using Seldevel.Common;
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex
{
    internal sealed class SelectionLayoutComponentEventArgs
    {
        internal static FunctionSerializer PublishIcon(object nameID)
        {
            return nameID as FunctionSerializer;
        }
    }
}
