namespace IxdaRex
{
    internal sealed class PartitionFactory
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            // Type handle for the HTML parser's configuration type.
            return typeof(AngleSharp.Configuration).TypeHandle;
        }
    }
}
