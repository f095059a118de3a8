/*
 * Holds one shared static list of SessionModel items, null until assigned.
 */
using System.Collections.Generic;
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex
{
    internal sealed class ComponentSettingsComponentEventArgs
    {
        internal static IList<SessionModel> nameID;
    }
}
