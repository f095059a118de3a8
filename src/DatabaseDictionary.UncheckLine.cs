namespace IxdaRex
{
    public partial interface DatabaseDictionary
    {
        /// <summary>
        /// Stores a collector's whole session, as after loading a session file.
        /// </summary>
        void UncheckLine(ConditionAttribute collector);
    }
}
