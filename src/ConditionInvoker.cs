/*
 * Declares a void callback that receives two long counts, totalRecieved and totalSize.
 */
namespace IxdaRex
{
    public delegate void ConditionInvoker(long totalRecieved, long totalSize);
}
