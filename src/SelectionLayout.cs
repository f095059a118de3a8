/*
 * Two-value enum: keywordsList is 0 and the default, and pathHandle is 1.
 */
namespace IxdaRex
{
    public enum SelectionLayout
    {
        keywordsList,
        pathHandle
    }
}
