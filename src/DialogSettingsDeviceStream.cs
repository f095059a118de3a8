/*
 * Returns the object as an SMTPSetupException, or null otherwise.
 */
using Seldevel.Alerts;

namespace IxdaRex
{
	internal sealed class DialogSettingsDeviceStream
	{
		internal static SMTPSetupException ReduceMethod(object keywordsList)
		{
			return keywordsList as SMTPSetupException;
		}
	}
}
