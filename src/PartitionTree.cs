/*
 * Output format choice between Text, which is 0 and the default, and Html, which is 1.
 */
namespace IxdaRex
{
    public enum PartitionTree
    {
        Text,
        Html
    }
}
