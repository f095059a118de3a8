/*
 * Holds the latency, jitter and packet-loss figures for one bucket of measurements as plain
 * properties, plus a few derived flags and a loss percentage. The constructor calls ReduceMethod,
 * so a new instance starts in the same reset state that ReduceMethod restores when an instance is
 * reused.
 */
using System.Net.NetworkInformation;
namespace IxdaRex
{
    public class DriveLoader
    {
        public bool keywordsList;

        private int bucketNumber;
        private float averageLatency;
        private float averageLatencyConnector;
        private float latencyMinimum;
        private float latencyMaximum;
        private short latencyCount;
        private float jitter;
        private float jitterConnector;
        private bool hasNotParticipating;
        private short lostPacketCount;

        public DriveLoader()
        {
            ReduceMethod();
        }

        public int BucketNumber { get { return bucketNumber; } set { bucketNumber = value; } }

        public float AverageLatency { get { return averageLatency; } set { averageLatency = value; } }

        public float AverageLatencyConnector { get { return averageLatencyConnector; } set { averageLatencyConnector = value; } }

        public float LatencyMinimum { get { return latencyMinimum; } set { latencyMinimum = value; } }

        public float LatencyMaximum { get { return latencyMaximum; } set { latencyMaximum = value; } }

        public short LatencyCount { get { return latencyCount; } set { latencyCount = value; } }

        public float Jitter { get { return jitter; } set { jitter = value; } }

        public float JitterConnector { get { return jitterConnector; } set { jitterConnector = value; } }

        public bool HasNotParticipating { get { return hasNotParticipating; } set { hasNotParticipating = value; } }

        public short LostPacketCount { get { return lostPacketCount; } set { lostPacketCount = value; } }

        public bool HasLostPackets { get { return LostPacketCount > 0; } }

        /// <summary>
        /// A bucket has data only when at least one latency sample was recorded and it is not
        /// marked as not participating.
        /// </summary>
        public bool HasData { get { return LatencyCount > 0 && !HasNotParticipating; } }

        public float LostPacketPc
        {
            get
            {
                // Guards the 0/0 case: with no samples and no losses the formula would give NaN,
                // so 0 is returned, while losses alone give 100, as the formula would.
                if (LatencyCount == 0)
                {
                    return LostPacketCount > 0 ? 100 : 0;
                }

                // Lost packets as a share of all attempts, e.g. 3 lost and 9 answered gives 3 / 12
                // * 100 = 25.
                return (float)LostPacketCount / (LatencyCount + LostPacketCount) * 100.0f;
            }
        }

        public void ReduceMethod()
        {
            keywordsList = false;

            Jitter = 0;
            // NaN marks the connector, minimum, maximum and average-connector values as not yet
            // known, while Jitter itself restarts at zero.
            JitterConnector = float.NaN;

            AverageLatency = NetworkSet.pathHandle;
            LatencyMinimum = float.NaN;
            LatencyMaximum = float.NaN;
            AverageLatencyConnector = float.NaN;

            HasNotParticipating = false;

            LostPacketCount = 0;
            LatencyCount = 0;

        }



    }
}
