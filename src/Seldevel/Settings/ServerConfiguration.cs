/*
 * Server-side configuration that adds collector settings. It redeclares Shared only to mark it
 * with Setting, and still goes through the base accessors, which never leave it null.
 */
using Seldevel.Common;
using Seldevel.Controller;
using Remoting;

namespace Seldevel.Settings
{
	[ConstructClass(ConstructType.Server)]
	public class ServerConfiguration : BaseConfiguration
	{
		[Setting]
		public CollectorSettings Engine { get; set; }

		[Setting]
		public override ISharedSettings Shared
		{
			get
			{
				return base.Shared;
			}
			set
			{
				base.Shared = value;
			}
		}

		public ServerConfiguration()
		{
			Engine = new CollectorSettings();
			_shared = new SharedConfiguration();
		}
	}
}
