/*
 * Converts an object to a LINQ MemberExpression with as, so other expression nodes, such as calls
 * or constants, give null.
 */
using System.Linq.Expressions;

namespace IxdaRex
{
    internal sealed class StubSerializer
    {
        internal static MemberExpression ReduceMethod(object keywordsList)
        {
            return keywordsList as MemberExpression;
        }
    }
}
