/*
 * Holds a hop distance and a latency value. The static comparison treats two nulls as equal and
 * exactly one null as unequal. Otherwise it requires equal distances and passes both latencies and
 * the tolerance to NetworkSet.ReduceMethod.
 */
namespace IxdaRex
{
    public class ActivityStream
    {
        private int distance;
        private float latency;

        public ActivityStream(int distance, float latency)
        {
            Distance = distance;
            Latency = latency;
        }

        public int Distance { get => distance; set => distance = value; }
        public float Latency { get => latency; set => latency = value; }
        public static bool ReduceMethod(ActivityStream first, ActivityStream second, float tolerance)
        {
            if (first == null)
            {
                if (second == null)
                {
                    return true;
                }
            }
            if (first == null || second == null)
            {
                return false;
            }
            if (first.Distance == second.Distance)
            {
                return NetworkSet.ReduceMethod(first.Latency, second.Latency, tolerance);
            }
            return false;
        }
    }
}
