using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class WindowSetStreamSettings
    {
        internal static IEnumerator<PackageProvider.AssemblyProvider> currentWrapper;
    }
}
