/*
 * Holds a date format and two flags as settable properties, with no logic of its own.
 */
namespace IxdaRex
{
    public class PartitionLoader
    {
        public PartitionLoader()
        {

        }

        public string DateFormat { get; set; }
        public bool OnlyCurrentSampleSet { get; set; }
        public bool WideFormat { get; set; }
    }
}
