/*
 * A settable container of three integers and an index array; the constructor only zeroes the
 * integers, which already default to zero, and leaves HostIndexes null until a caller assigns it.
 */
namespace IxdaRex
{
    /// <summary>
    /// 视图区域选项配置；
    /// </summary>
    public class PcitureOptions
    {
        public PcitureOptions() 
        {
            HopCount = 0;
            SampleStart = 0;
            SampleEnd = 0;
        }
        private int hopCount;

        public int HopCount
        {
            get { return hopCount; }
            set { hopCount = value; }
        }
        private int sampleStart;

        public int SampleStart
        {
            get { return sampleStart; }
            set { sampleStart = value; }
        }
        private int sampleEnd;

        public int SampleEnd
        {
            get { return sampleEnd; }
            set { sampleEnd = value; }
        }
        private int[] hostIndexes;

        /// <summary>
        /// Stores and returns the same array reference, so callers share one instance.
        /// </summary>
        public int[] HostIndexes
        {
            get { return hostIndexes; }
            set { hostIndexes = value; }
        }
    }
}
