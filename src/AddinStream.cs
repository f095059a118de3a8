/*
 * Allocates a ParameterExpression array of the given length with null elements; negative lengths
 * throw.
 */
using Seldevel.Controller;
using System.Linq.Expressions;

namespace IxdaRex
{
    internal sealed class AddinStream
    {
        internal static ParameterExpression[] ReduceMethod(int keywordsList)
        {
            return new ParameterExpression[keywordsList];
        }
    }
}
