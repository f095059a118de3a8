/*
 * Casts an object to ConditionOptions with as, yielding null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class FileFactory
    {
        internal static ConditionOptions ClearTextFile(object currentWrapper) => currentWrapper as ConditionOptions;
    }
}
