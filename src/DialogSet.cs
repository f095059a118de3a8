namespace IxdaRex
{
    /// <summary>
    /// A target of an earlier version's workspace.
    /// </summary>
    public class DialogSet
    {
        public string TargetName { get; set; }

        /// <summary>The name of the configuration the target ran with.</summary>
        public string Config { get; set; }

        /// <summary>The alerts of the target's hops: "ip=number,number" entries.</summary>
        public string TargetSpecificAlerts { get; set; }

        public string UniqueID { get; set; }

        /// <summary>The session the target was imported as.</summary>
        public string ReduceMethod()
        {
            return UniqueID;
        }
    }
}
