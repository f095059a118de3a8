namespace IxdaRex
{
    /// <summary>
    /// The destination a support ticket is addressed to ("owners" of the notification DialogTree
    /// sends): the product's own name.
    /// </summary>
    public static class DiskSet
    {
        public static string ReduceMethod()
        {
            return MethodQueue.AppName;
        }
    }
}
