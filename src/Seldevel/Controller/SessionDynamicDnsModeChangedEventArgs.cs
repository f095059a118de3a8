/*
 * Carries a session's dynamic DNS mode before and after a change.
 */
using Seldevel.Controller;

namespace Seldevel.Controller;

[Remoting.ConstructClass(Remoting.ConstructType.All)]
public class SessionDynamicDnsModeChangedEventArgs : ISessionDynamicDnsModeChangedEventArgs
{
	public DynamicDnsMode OldMode { get; set; }

	public DynamicDnsMode NewMode { get; set; }
}
