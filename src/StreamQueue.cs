/*
 * Enum with five implicit values, 0 to 4, in declared order.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public enum StreamQueue
    {
        keywordsList,
        pathHandle,
        userData,
        versionLength,
        nodeMap
    }
}
