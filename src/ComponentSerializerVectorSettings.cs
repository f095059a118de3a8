using System.Runtime.CompilerServices;
using System.Threading;

namespace IxdaRex
{
    sealed class ComponentSerializerVectorSettings
    {
        /// <summary>
        /// Sets the caller's nullable cancellation token to null, which is not the same as
        /// CancellationToken.None.
        /// </summary>
        internal static void SplitSymbol(ref CancellationToken? cancellationToken)
        {
            cancellationToken = default(CancellationToken?);
        }
    }

}
