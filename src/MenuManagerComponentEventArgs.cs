/*
 * Returns the runtime type handle of CustomCommands, which Type.GetTypeFromHandle turns back into
 * a Type.
 */
using System;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Print;
using ScriptEditor;

namespace IxdaRex
{
    internal sealed class MenuManagerComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(CustomCommands).TypeHandle;
        }
    }
}
