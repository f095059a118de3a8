/*
 * Resets the caller's List<ICollector> enumerator to its default value through the ref parameter.
 */
using System.Collections.Generic;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class IconOptionsStreamSettings
    {
        internal static void ClearTextFile(ref List<ICollector>.Enumerator currentWrapper) => currentWrapper = default(System.Collections.Generic.List<Seldevel.Controller.ICollector>.Enumerator);
    }
}
