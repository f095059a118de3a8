/*
 * Holds one static list of SessionModel items that any code in the assembly can reach; because
 * IList is an interface, the slot stays null until something assigns it.
 */
using System.Collections.Generic;
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex
{
    class AddinEditorDeviceStream
    {
        internal static IList<SessionModel> keywordsList;
    }
}
