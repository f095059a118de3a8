/*
 * Contract that computes a float from a MethodStack and a string.
 */
using MetaUI;

namespace IxdaRex
{
    public interface WindowProvider
    {
        float ReduceMethod(MethodStack keywordsList, string pathHandle);
    }
}
