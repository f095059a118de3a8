/*
 * Internal enum with four implicit values, 0 to 3, in declared order.
 */
namespace IxdaRex
{
    internal enum QueueList
    {
        keywordsList,
        pathHandle,
        userData,
        versionLength
    }
}
