/*
 * Allocates an AlertLogEntryModel array of the given length, with every element left at its
 * default.
 */
using IxdaRex.WPF.Alerts;

namespace IxdaRex
{
	internal sealed class DeploymentInfoDeviceStream
	{
		internal static AlertLogEntryModel[] ReduceMethod(int keywordsList)
		{
			return new AlertLogEntryModel[keywordsList];
		}
	}
}
