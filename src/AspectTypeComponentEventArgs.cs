/*
 * Holds one shared IEnumerator over SolutionSettings.ConnectionOptions values in a static field
 * that any code in the assembly can reach.
 */
using IxdaRex.WPF.Localization;
using Seldevel.Common;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class AspectTypeComponentEventArgs
    {
        internal static IEnumerator<SolutionSettings.ConnectionOptions> nameID;
    }
}
