/*
 * Plain mutable holder grouping a ClientCollection with a string ID, an int ID and a flag, each
 * exposed through a get/set property with no validation or other logic.
 */
namespace IxdaRex
{
    public class BuilderStream
    {
        ClientCollection newTimeGraphVM;
        string collectorId;
        int hostId;
        /// <summary>
        /// Starts false by default; only callers setting TimegraphAdded can change it.
        /// </summary>
        bool timegraphAdded;

        public ClientCollection NewTimeGraphVM
        {
            get { return newTimeGraphVM; }
            set { newTimeGraphVM = value; }
        }

        public string CollectorID
        {
            get { return collectorId; }
            set { collectorId = value; }
        }

        public int HostID
        {
            get { return hostId; }
            set { hostId = value; }
        }

        public bool TimegraphAdded
        {
            get { return timegraphAdded; }
            set { timegraphAdded = value; }
        }
    }
}
