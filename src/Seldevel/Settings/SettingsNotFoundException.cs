/*
 * Internal exception type with just the standard message and inner-exception constructors,
 * carrying no extra data.
 */
using System;

namespace Seldevel.Settings {
	class SettingsNotFoundException : Exception{
		public SettingsNotFoundException() {
		}

		public SettingsNotFoundException(string message)
			: base(message) {
		}

		public SettingsNotFoundException(string message, Exception inner)
			: base(message, inner) {
		}
	}
}
