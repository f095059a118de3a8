/*
 * Gives four names the consecutive int values 0, 1, 2 and 3, in the order they are declared.
 */
namespace IxdaRex
{
    public enum ActionEditor
    {
        keywordsList = 0,
        pathHandle = 1,
        userData = 2,
        versionLength = 3
    }
}
