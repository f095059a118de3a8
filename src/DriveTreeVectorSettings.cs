/*
 * Casts an object to DatabaseSite; other types throw InvalidCastException.
 */
namespace IxdaRex {
	internal sealed class DriveTreeVectorSettings {

        internal static DatabaseSite SplitSymbol(object wrapperCount) {
            return (DatabaseSite)wrapperCount;
        }
	}
}
