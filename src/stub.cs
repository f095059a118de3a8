/*
 * Progress callback with received and total amounts as 64-bit longs; QueueType's UpdateMemory
 * event uses it.
 */
namespace IxdaRex
{
    public delegate void Stub(long totalRecieved, long totalSize);
}
