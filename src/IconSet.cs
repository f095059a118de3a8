namespace IxdaRex
{
    /// <summary>
    /// One comment record of a session file: its text and the sample and host it belongs to.
    /// </summary>
    public class IconSet
    {
        public string Comment { get; set; }

        public int SampleNum { get; set; }

        public int HostNum { get; set; }
    }
}
