using System;
using System.Collections;
using System.Reflection;

namespace Seldevel.Settings {
	/// <summary>
	/// The value kinds Serialize writes besides primitives: lists of settings objects, and
	/// pictures and icons.
	/// </summary>
	public abstract partial class SettingsBase {
		private static bool IsList(Type type, object value) {
			return type.GetTypeInfo().IsGenericType && value is IList;
		}

		/// <summary>A picture kept in the settings as Base64 text.</summary>
		public class Image {
			public byte[] Data { get; set; }

			public string Serialize() {
				return Convert.ToBase64String(Data ?? new byte[0]);
			}
		}

		/// <summary>An icon kept in the settings by its name.</summary>
		public class Icon {
			public string Name { get; set; }
		}
	}
}
