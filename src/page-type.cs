/*
 * Callback taking an AssistantDictionary host and a 64-bit update number.
 */
namespace IxdaRex
{
    public delegate void PageType(AssistantDictionary host, long updateNumber);
}
