/*
 * Casts an object to BuilderContext; an object of any other type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class LineTokenComponentEventArgs
    {
        internal static BuilderContext PublishIcon(object nameID)
        {
            return (BuilderContext)nameID;
        }
    }
}
