/*
 * Narrows an object to an Actipro DynamicLexer with the as operator and yields null when the type
 * does not match.
 */
using ActiproSoftware.Text.Lexing.Implementation;
using System.Windows;

namespace IxdaRex
{
    internal sealed class TextFileScopeComponentEventArgs
    {
        internal static DynamicLexer PublishIcon(object nameID)
        {
            return nameID as DynamicLexer;
        }
    }
}
