/*
 * Returns the length of a ParameterExpression array as nuint.
 */
namespace IxdaRex
{
    internal sealed class ConfigManager
    {
        internal static nuint ClearTextFile(System.Linq.Expressions.ParameterExpression[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
