/*
 * Holds per-session data, which is only the time of last access.
 */
using System;
using IxdaRex;

namespace WebInterface
{
	public class SessionState
	{
		public DateTime LastAccess;
	}
}
