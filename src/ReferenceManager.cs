using Jint;

namespace IxdaRex
{
    /// <summary>
    /// Gets the Jint engine along with a loader and a result holder.
    /// </summary>
    public delegate void ReferenceManager(Engine engine, DatabaseStack loader, FunctionService result);
}
