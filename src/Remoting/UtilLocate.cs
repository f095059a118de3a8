namespace Remoting
{
    /// <summary>
    /// Name of an assembly ContractHelper leaves out of its scan; none is set, so none is skipped.
    /// </summary>
    public static class UtilLocate
    {
        public static string StrInitAddrService;
    }
}
