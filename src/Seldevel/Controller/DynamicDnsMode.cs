/*
 * Dynamic DNS setting passed to ICollector.SetDynamicDnsMode; Off is zero.
 */
using Remoting;

namespace Seldevel.Controller
{
	[Contract(1)]
	public enum DynamicDnsMode : int
	{
		Off, Auto
	}
}
