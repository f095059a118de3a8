using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class BuilderSetVectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static System.Action<ISessionSnapshot> SplitSymbol(object wrapperCount)
        {
            return (System.Action<ISessionSnapshot>)wrapperCount;
        }
    }

}
