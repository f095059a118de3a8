/*
 * Returns the runtime type handle of the Windows Forms FolderBrowserDialog via typeof.
 */
using System;
using System.Windows.Forms;

namespace IxdaRex
{
    internal sealed class EditorType
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(FolderBrowserDialog).TypeHandle;
        }
    }
}
