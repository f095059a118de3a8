namespace IxdaRex
{
    /// <summary>
    /// A notice about one legacy setting: what it is, what happens to it in the migration
    /// (Level), and a link that explains more. Ignored notices are not shown or reported.
    /// </summary>
    public class ActivatorResolver
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ActionEditor Level { get; set; }
        public bool Ignored { get; set; }
        public string Link { get; set; }
    }
}
