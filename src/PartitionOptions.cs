/*
 * Two-value enum: keywordsList is 0 and the default, and pathHandle is 1.
 */
using System.Net.NetworkInformation;
using Seldevel;

namespace IxdaRex
{
    public enum PartitionOptions
    {
        keywordsList,
        pathHandle
    }
}
