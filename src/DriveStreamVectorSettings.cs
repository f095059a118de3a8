/*
 * Returns the object as a WindowsInstaller Installer, or null otherwise.
 */
using WindowsInstaller;

namespace IxdaRex {
	internal sealed class DriveStreamVectorSettings {

        internal static Installer SplitSymbol(object wrapperCount) => wrapperCount as Installer;
	}
}
