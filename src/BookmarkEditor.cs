/*
 * Holds a hop count and a sample range, all starting at zero, plus host indexes that stay null
 * until assigned.
 */
namespace IxdaRex
{
    public class BookmarkEditor
    {
        public BookmarkEditor()
        {
            HopCount = 0;
            SampleStart = 0;
            SampleEnd = 0;
        }

        public int HopCount { get; set; }
        public int SampleStart { get; set; }
        public int SampleEnd { get; set; }
        public int[] HostIndexes { get; set; }
    }
}
