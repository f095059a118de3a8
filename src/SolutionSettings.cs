/*
 * Plain value struct of four double fields; each copy carries all four values.
 */
namespace IxdaRex
{
    public struct SolutionSettings
    {
        public double keywordsList;
        public double pathHandle;
        public double userData;
        public double versionLength;
    }
}
