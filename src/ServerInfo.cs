/*
 * Contract with a single parameterless void method.
 */
namespace IxdaRex
{
    public interface ServerInfo
    {
        void ReduceMethod();
    }
}
