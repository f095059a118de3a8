/*
 * Casts an object to UnaryExpression, throwing InvalidCastException for other expression types.
 */
namespace IxdaRex
{
    internal sealed class DomainType
    {
        internal static System.Linq.Expressions.UnaryExpression ClearTextFile(object currentWrapper) => (System.Linq.Expressions.UnaryExpression)currentWrapper;
    }
}
