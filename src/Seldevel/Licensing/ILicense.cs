/*
 * Describes a license and acts on it: identity, entitlement source and modes, trial and
 * maintenance details, overuse, subscription and user-facing messages, with methods to apply a
 * mode, continue overuse, refresh from the server, read server flags, lock, and test the current
 * mode. Member numbers do not follow declaration order; ID, the first tagged property, is 13.
 * Every get-only property lacks a Member tag, as does the settable CloudConnectEnabled, while all
 * others carry one.
 */
namespace Seldevel.Licensing
{
	using Common;
	using ExceptionManagement;
	using Remoting;
	using System;
	using System.Collections.Generic;

	[Contract ( 1 )]
	public interface ILicense : IDisposable
	{
		#region members

		bool IsOK { get; }

		// The products themselves
		[Member ( 13 )]
		string ID { get; set; }

		/// <summary>
		/// Bundle, KeyCode or Trial, with None as the zero default.
		/// </summary>
		[Member ( 1 )]
		EntitlementSource Source { get; set; }

		bool Registered { get ; }
		bool Entitled { get ; }

		/// <summary>
		/// EntitledMode, EffectiveMode and AttemptedMode all use LicenseStatusMode, tagged 2, 4 and
		/// 3.
		/// </summary>
		[Member ( 2 )]
		LicenseStatusMode EntitledMode { get; set; }

		[Member ( 4 )]
		LicenseStatusMode EffectiveMode { get; set; }

		[Member ( 3 )]
		LicenseStatusMode AttemptedMode { get; set; }

		// trial stuff
		[Member ( 17 )]
		int TrialDaysRemaining { get; set; }

		[Member ( 18 )]
		int DaysRunInTrial { get; set; }

		[Member ( 19 )]
		DateTime TrialExpirationDate { get; set; }

		// this is cached here so that it travels with the license.
		ExceptionBundle ExceptionBundle { get; }

		[Member ( 27 )]
		bool Applied { get; set; }

		[Member ( 14 )]
		bool ServerCheckPending { get; set; }

		[Member ( 15 )]
		List<LicenseStatusMode> AllowedModes { get; set; }

		[Member ( 5 )]
		bool ActiveTrial { get; set; }

		[Member ( 16 )]
		bool TrialExpired { get; set; }

		[Member ( 20 )]
		int TrialRunCount { get; set; }

		[Member ( 21 )]
		DateTime InstallDate { get; set; }


		[Member ( 28 )]
		int LicenseCount { get; set; }

		/// <summary>
		/// Get-only text companion of LicenseCount.
		/// </summary>
		string LicenseCountString { get; }

		[Member ( 12 )]
		string LicenseKeyCode { get; set; }

		[Member ( 7 )]
		DateTime MaintenanceGoodThrough { get; set; }

		[Member ( 25 )]
		string MachineID { get; set; }

		[Member ( 26 )]
		string ProgramVersion { get; set; }

		// passthrough properties
		DateTime IssueDate { get; }
		DateTime ExpirationDate { get; }

		/// <summary>
		/// Nullable, so a license may carry no stop date.
		/// </summary>
		[Member ( 30 )]
		DateTime? StopDate { get; set; }

		/// <summary>
		/// Overuse fields pair with ContinueOveruse and with the overuse override passed to
		/// ILicenseService.ValidateLicenseKey.
		/// </summary>
		[Member ( 34 )]
		bool CanContinueOveruse { get; set; }

		[Member ( 40 )]
		string OveruseOverrideKey { get; set; }

		[Member ( 33 )]
		string OveruseMessage { get; set; }

		[Member ( 11 )]
		InvalidReason InvalidReason { get; set; }

		[Member ( 35 )]
		string MaintenanceMessage { get; set; }

		[Member ( 36 )]
		string MessageForUser { get; set; }

		[Member ( 37 )]
		string MaintenanceURL { get; set; }

		[Member ( 22 )]
		string Username { get; set; }

		[Member ( 29 )]
		string Email { get; set; }

		[Member ( 24 )]
		DateTime BuildDate { get; set; }

		bool SimulatorEnabled { get; }

		[Member ( 32 )]
		bool IsSubscription { get; set; }

		[Member ( 23 )]
		SubscriptionStatus SubscriptionStatus { get; set; }

		// subscriprion specific members
		[Member ( 38 )]
		DateTime SubscriptionRenewalDate { get; set; }

		[Member ( 39 )]
		bool SubscriptionNeedsServerCheck { get; set; }

		[Member ( 31 )]
		string[] DebugInfo { get; set; }

		bool CloudConnectEnabled { get; set; }
		#endregion

		#region methods
		// Activation methods
		void Apply ( LicenseStatusMode effectiveMode );
		void ContinueOveruse ();

		// Subscription methods
		void RefreshFromServer ();
		/// <summary>
		/// Both look up a named server-side setting, one as a flag and one as a string.
		/// </summary>
		bool HasServerFlag ( string FlagName );
		string ServerValue ( string ParamName );
		#endregion

		void LockLicense();

		// Newer functions
		bool IsFreeMode ();
		bool IsStdMode ();
		bool IsProMode ();
		bool IsCloudConnectEnabled();
	}
}
