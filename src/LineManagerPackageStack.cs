/*
 * Returns the ClientSentinelInfo array's length as nuint; null throws NullReferenceException.
 */
namespace IxdaRex
{
    internal sealed class LineManagerPackageStack
    {
        internal static nuint HideFile(Seldevel.Controller.ClientSentinelInfo[] queryPosition) => (nuint)queryPosition.Length;
    }
}
