/*
 * Returns the runtime type handle of SettingsCommands from IxdaRex.WPF.
 */
using System;
using IxdaRex.WPF;

namespace IxdaRex
{
	internal sealed class DialogLoader
	{
		internal static RuntimeTypeHandle ReduceMethod()
		{
			return typeof(SettingsCommands).TypeHandle;
		}
	}
}
