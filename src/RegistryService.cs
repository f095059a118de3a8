namespace IxdaRex
{
    /// <summary>
    /// A process that was running when an exception bundle was made, as the bug-report window
    /// lists it ("id|name|path" in the bundle).
    /// </summary>
    public class RegistryService
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }
    }
}
