/*
 * Narrows an object to WindowsInstaller.Installer with the as operator, so a null input or any
 * other type yields null.
 */
using ScriptEditor;
using WindowsInstaller;

namespace IxdaRex
{
    internal sealed class ToolboxEventArgsComponentEventArgs
    {
        internal static WindowsInstaller.Installer PublishIcon(object nameID)
        {
            return nameID as WindowsInstaller.Installer;
        }
    }
}
