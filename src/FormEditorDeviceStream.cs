/*
 * Resets a caller's List enumerator over DeploymentInvoker items to its default value, writing
 * through the ref parameter.
 */
using System.Collections.Generic;
using ActiproSoftware.Windows.Controls.Docking;
using Seldevel;
using Seldevel.Common;

namespace IxdaRex
{
    sealed class FormEditorDeviceStream
    {
        internal static void ReduceMethod (ref List<DeploymentInvoker>.Enumerator keywordsList)
        {
            keywordsList = default(List<DeploymentInvoker>.Enumerator);
        }
    }
}
