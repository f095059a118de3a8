/*
 * Holds one static WaitableMessageBase slot that any code in the assembly can reach; it keeps its
 * default value until something assigns it.
 */
using Remoting;

namespace IxdaRex
{
    class ActionManager
    {
        internal static WaitableMessageBase keywordsList;
    }
}
