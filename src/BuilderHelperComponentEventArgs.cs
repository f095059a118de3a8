/*
 * Holds one shared IEnumerator over SessionModel items in a static field.
 */
using System.Collections.Generic;
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex
{
    internal sealed class BuilderHelperComponentEventArgs
    {
        internal static IEnumerator<SessionModel> nameID;
    }
}
