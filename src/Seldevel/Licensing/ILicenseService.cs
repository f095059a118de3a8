/*
 * Validates and applies licenses: it checks the current license or a typed key with username,
 * email and overuse override, handles power-up URIs, applies a license by ID and mode now or on
 * restart, changes the effective mode, and raises LicenseApplied and RemoteLicenseApplied.
 */
namespace Seldevel.Licensing
{
	using IxdaRex;
	using System.Threading.Tasks;

	public interface ILicenseService
	{
		event ConditionTree LicenseApplied;
		event ConditionTree RemoteLicenseApplied;

		ILicense ValidateLicense();

		Task<ILicense> ValidateLicenseKey(
				string licenseKey,
				string username,
				string email,
				string overuseOverride );

		Task<ILicense> HandlePowerUpUrl ( System.Uri uri );

		void ApplyLicense ( string licenseID, LicenseStatusMode effectiveMode );
		void ContinueOveruse ( string licenseID );
		void RefreshFromServer ( string licenseID );

		ILicense ChangeEffectiveMode ( LicenseStatusMode mode );

		void ApplyLicenseOnRestart ( string licenseID, LicenseStatusMode mode );

		ILicense GetCurrent ();

		/// <summary>
		/// Answers with a bool, handing back the parsed key and any error text through out
		/// parameters.
		/// </summary>
		bool CanApplyLicenseKey ( string licenseKey, out TextFileLoader parsedKey, out string error );

		string[] GetDebugInfo ( bool incBundleValues, bool includeKey );
	}
}
