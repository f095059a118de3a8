using System.Collections.Generic;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Holds a grouped collection of raw data points by host for charting
    /// </summary>
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class StubDesigner : IDataPointBuckets
    {
        private List<IDataPointBucket> _Points;

        public StubDesigner()
        {
            Points = new List<IDataPointBucket>();
        }

        public StubDesigner(
            List<IDataPointBucket> buckets)
        {
            // Holds the caller's list itself, so later changes to that list show through here.
            Points = buckets;
        }

        public List<IDataPointBucket> Points { get => _Points; set => _Points = value; }
    }
}
