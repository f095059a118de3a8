/*
 * Returns the runtime type handle of the Windows Forms FolderBrowserDialog.
 */
using System;
using System.Windows.Forms;

namespace IxdaRex
{
	internal sealed class ConfigLoader
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(FolderBrowserDialog).TypeHandle;
		}
	}
}
