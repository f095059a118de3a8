/*
 * Allocates an array of ClientSentinelInfo with the given length, every slot at its default value;
 * zero gives an empty array and negatives throw.
 */
using ActiproSoftware.Windows.Controls.Docking;
using Seldevel;
using Seldevel.Common;
using Seldevel.Model;

namespace IxdaRex
{
    sealed class FunctionEditorDeviceStream
    {
        internal static Seldevel.Controller.ClientSentinelInfo[] ReduceMethod (int keywordsList)
        {
            return new Seldevel.Controller.ClientSentinelInfo[keywordsList];
        }
    }
}
