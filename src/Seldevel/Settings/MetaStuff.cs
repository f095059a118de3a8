/*
 * Plain data object implementing IMetaStuff; SettingStorage fills Traits and Template from
 * resources and Settings from the serialized server settings.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

using Seldevel.Common;

using Seldevel.Settings.Server;

namespace Seldevel.Settings {
	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class MetaStuff: IMetaStuff {
		public MetaStuff() {

		}

		public string Traits { get; set; }

		public string Reference { get; set; }

		public string Settings { get; set; }

		public string Template { get; set; }
	}
}
