namespace IxdaRex
{
    /// <summary>
    /// A line of an exception bundle's system state, as the bug-report window lists it (its one
    /// column shows the item itself).
    /// </summary>
    public class ConfigCollection
    {
        private readonly string iniLine;

        public ConfigCollection(string iniLine)
        {
            this.iniLine = iniLine;
        }

        public override string ToString()
        {
            return iniLine;
        }
    }
}
