namespace IxdaRex
{
    /// <summary>
    /// Raised with a licence when it is applied.
    /// </summary>
    public delegate void ConditionTree(Seldevel.Licensing.ILicense license);
}
