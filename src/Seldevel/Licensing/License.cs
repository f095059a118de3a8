namespace Seldevel.Licensing
{
	using ExceptionManagement;
	using IxdaRex;
	using Remoting;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	/// <summary>
	/// The licence as the licence service holds it: built from the stored key and bundle and the
	/// trial stores, from a key the user enters, or from the licence server's signed bundle. Every
	/// licence registers itself with its service, so it can be applied by ID. Only a bundle whose
	/// signature checks against the server's public key entitles to a paid mode; without one the
	/// licence runs the trial and then Free mode.
	/// </summary>
	[HasSurrogateType ( typeof ( RemoteLicense ) )]
	public class License : ILicense
	{
		/// <summary>
		/// Public key that server bundles are checked against; without it no bundle is valid.
		/// </summary>
		public static string LicenseServerPublicKey { get; set; }

		private readonly DeviceService _service;
		private DeviceAttribute _bundle;
		private bool _locked;

		public License ( DeviceService service )
		{
			_service = service;
			ID = Guid.NewGuid ().ToString ();
			EntitledMode = LicenseStatusMode.Unknown;
			EffectiveMode = LicenseStatusMode.Unknown;
			AttemptedMode = LicenseStatusMode.Unknown;
			AllowedModes = new List<LicenseStatusMode> ();
			service.RegisterLicense ( this );
		}

		#region members
		public bool IsOK => InvalidReason == InvalidReason.None && EffectiveMode != LicenseStatusMode.Rejected && EffectiveMode != LicenseStatusMode.Unknown;
		public string ID { get; set; }
		public EntitlementSource Source { get; set; }
		public bool Registered => Entitled && !string.IsNullOrEmpty ( LicenseKeyCode );
		public bool Entitled => Source == EntitlementSource.Bundle && _bundle != null && _bundle.ValidSignature && _bundle.KeyOK && !_bundle.HidePage;
		public LicenseStatusMode EntitledMode { get; set; }
		public LicenseStatusMode EffectiveMode { get; set; }
		public LicenseStatusMode AttemptedMode { get; set; }
		public int TrialDaysRemaining { get; set; }
		public int DaysRunInTrial { get; set; }
		public DateTime TrialExpirationDate { get; set; }
		public ExceptionBundle ExceptionBundle { get; set; }
		public bool Applied { get; set; }
		public bool ServerCheckPending { get; set; }
		public List<LicenseStatusMode> AllowedModes { get; set; }
		public bool ActiveTrial { get; set; }
		public bool TrialExpired { get; set; }
		public int TrialRunCount { get; set; }
		public DateTime InstallDate { get; set; }
		public int LicenseCount { get; set; }
		public string LicenseCountString => LicenseCount > 0 ? LicenseCount.ToString () : string.Empty;
		public string LicenseKeyCode { get; set; }
		public DateTime MaintenanceGoodThrough { get; set; }
		public string MachineID { get; set; }
		public string ProgramVersion { get; set; }
		public DateTime IssueDate => _bundle != null ? _bundle.RequestIssuedTime : DateTime.MinValue;
		public DateTime ExpirationDate => _bundle != null ? _bundle.Expiration : TrialExpirationDate;
		public DateTime? StopDate { get; set; }
		public bool CanContinueOveruse { get; set; }
		public string OveruseOverrideKey { get; set; }
		public string OveruseMessage { get; set; }
		public InvalidReason InvalidReason { get; set; }
		public string MaintenanceMessage { get; set; }
		public string MessageForUser { get; set; }
		public string MaintenanceURL { get; set; }
		public string Username { get; set; }
		public string Email { get; set; }
		public DateTime BuildDate { get; set; }
		public bool SimulatorEnabled => HasServerFlag ( nameof ( SimulatorEnabled ) );
		public bool IsSubscription { get; set; }
		public SubscriptionStatus SubscriptionStatus { get; set; }
		public DateTime SubscriptionRenewalDate { get; set; }
		public bool SubscriptionNeedsServerCheck { get; set; }
		public string[] DebugInfo { get; set; }
		public bool CloudConnectEnabled { get; set; }
		#endregion

		/// <summary>
		/// A quick local check: false with the reason when the key cannot be one of ours.
		/// </summary>
		public static bool CanApplyLicenseKey ( string licenseKey, out TextFileLoader parsedKey, out string error )
		{
			parsedKey = TextFileLoader.Parse ( licenseKey );
			if ( parsedKey.Status == InvalidReason.InvalidKeyString || parsedKey.Status == InvalidReason.WrongProduct )
			{
				error = parsedKey.StatusText;
				return false;
			}
			error = null;
			return true;
		}

		/// <summary>
		/// The licence this machine has: the stored bundle when it still checks out, otherwise
		/// the trial while it runs and Free mode after it.
		/// </summary>
		public void SetFromLocal ()
		{
			ControlTable settings = _service.Licensing;
			SetFromTrial ();
			if ( settings.UpdateMemory )
			{
				var bundle = DeviceAttribute.ReducePlugin ( settings.licenseText, LicenseServerPublicKey, false );
				if ( bundle.ValidSignature )
					SetFromBundle ( bundle, settings.pathHandle, settings.userData );
			}
			SelectMode ( settings.DesiredEffectiveMode );
		}

		/// <summary>
		/// A key the user entered. Its form is checked here; it entitles to nothing until the
		/// licence server's bundle vouches for it, so the licence keeps the trial or Free state.
		/// </summary>
		public void SetFromKeyCode ( string licenseKey, string username )
		{
			SetFromTrial ();
			TextFileLoader parsedKey = TextFileLoader.Parse ( licenseKey );
			LicenseKeyCode = parsedKey.FormattedKey ?? licenseKey;
			Username = username;
			InvalidReason = parsedKey.Status;
			if ( parsedKey.Status != InvalidReason.InvalidKeyString && parsedKey.Status != InvalidReason.WrongProduct )
				Source = EntitlementSource.KeyCode;
			SelectMode ( _service.Licensing.DesiredEffectiveMode );
		}

		/// <summary>
		/// The licence server's answer. Only a bundle whose signature checks and whose key the
		/// server accepted makes this licence a bundle licence; anything else leaves it as it was.
		/// </summary>
		public void SetFromBundle ( DeviceAttribute bundle, string licenseKey, string username )
		{
			if ( bundle == null || !bundle.ValidSignature )
			{
				InvalidReason = InvalidReason.Rejected;
				return;
			}
			if ( !bundle.KeyOK || bundle.HidePage )
			{
				InvalidReason = bundle.HidePage ? InvalidReason.Expired : InvalidReason.Rejected;
				MessageForUser = bundle.Message;
				return;
			}

			_bundle = bundle;
			Source = EntitlementSource.Bundle;
			InvalidReason = InvalidReason.None;
			LicenseKeyCode = string.IsNullOrEmpty ( bundle.LicenseKey ) ? licenseKey : bundle.LicenseKey;
			Username = username;
			Email = bundle.Email;
			EntitledMode = bundle.Edition;
			AttemptedMode = bundle.Edition;
			AllowedModes = ModesUpTo ( bundle.Edition );
			ActiveTrial = false;
			LicenseCount = bundle.LicenseCount;
			MaintenanceGoodThrough = bundle.MaintenanceExpiration;
			MaintenanceMessage = bundle.MaintenanceMessage;
			MaintenanceURL = bundle.MaintenanceUrl?.ToString ();
			MessageForUser = bundle.Message;
			StopDate = bundle.StopDate;
			CanContinueOveruse = bundle.Overuse && bundle.CanOveruseOverride;
			OveruseMessage = bundle.OveruseMessage;
			OveruseOverrideKey = bundle.OveruseOverride;
			IsSubscription = bundle.IsSubscription;
			SubscriptionStatus = bundle.SubscriptionStatus;
			SubscriptionRenewalDate = bundle.SubRenew;
			SubscriptionNeedsServerCheck = bundle.IsSubscription && bundle.UnregisterView;
			CloudConnectEnabled = bundle.CloudConnectEnabled;
			EffectiveMode = bundle.Edition;
		}

		/// <summary>
		/// The licence server could not be asked or refused: its error travels with the licence.
		/// </summary>
		public void SetException ( Exception ex )
		{
			ExceptionBundle = new ExceptionBundle ( ex );
			ServerCheckPending = false;
		}

		public void Apply ( LicenseStatusMode effectiveMode )
		{
			_service.ApplyLicense ( ID, effectiveMode );
		}

		/// <summary>
		/// Makes the given mode effective when this licence allows it, otherwise the mode it is
		/// entitled to, and keeps what the next start needs in the licensing settings.
		/// </summary>
		public void DoApply ( LicenseStatusMode mode )
		{
			if ( _locked )
				throw new InvalidOperationException ( string.Format ( "License {0} is locked.", ID ) );
			SelectMode ( mode );
			Applied = true;
			Store ( _service.Licensing, EffectiveMode );
		}

		/// <summary>
		/// Keeps this licence and mode in the settings, to be taken up at the next start.
		/// </summary>
		public void ApplyOnRestart ( LicenseStatusMode mode )
		{
			Store ( _service.Licensing, mode );
		}

		public void ContinueOveruse ()
		{
			if ( !CanContinueOveruse )
				return;
			ApplyFromServer ( OveruseOverrideKey );
		}

		public void RefreshFromServer ()
		{
			ApplyFromServer ( null );
		}

		public bool HasServerFlag ( string FlagName )
		{
			return _bundle != null && _bundle.Flags != null && _bundle.Flags.Contains ( FlagName );
		}

		public string ServerValue ( string ParamName )
		{
			return _bundle != null ? _bundle.UpdateMemory ( ParamName ) : string.Empty;
		}

		public void LockLicense ()
		{
			_locked = true;
		}

		public bool IsFreeMode () => EffectiveMode == LicenseStatusMode.Free;
		public bool IsStdMode () => EffectiveMode == LicenseStatusMode.Standard;
		public bool IsProMode () => EffectiveMode == LicenseStatusMode.Professional;
		public bool IsCloudConnectEnabled () => CloudConnectEnabled;

		public string[] GetDebugInfo ( bool incBundleValues, bool includeKey )
		{
			var lines = new List<string>
			{
				$"License ID: {ID}",
				$"Source: {Source}",
				$"Entitled: {Entitled} ({EntitledMode})",
				$"Effective Mode: {EffectiveMode}",
				$"Attempted Mode: {AttemptedMode}",
				$"Invalid Reason: {InvalidReason}",
				$"Trial: active {ActiveTrial}, expired {TrialExpired}, days left {TrialDaysRemaining}, runs {TrialRunCount}, installed {InstallDate:u}, ends {TrialExpirationDate:u}",
				$"Machine ID: {MachineID}",
			};
			if ( includeKey )
				lines.Add ( $"License Key: {LicenseKeyCode}" );
			if ( incBundleValues && _bundle != null )
				lines.Add ( $"Bundle: {_bundle.ReduceMethod ()}" );
			if ( ExceptionBundle != null )
				lines.Add ( $"Server Error: {ExceptionBundle.DisplayMessage}" );
			return lines.ToArray ();
		}

		public void Dispose ()
		{
			_bundle = null;
		}

		/// <summary>
		/// Reads the trial stores: the trial while days are left and no store marks it expired or
		/// tampered with, Free mode after it.
		/// </summary>
		private void SetFromTrial ()
		{
			OptionsStack trial = _service.LicensePublisherEntitlements ();
			trial.InsertOutline ();

			InstallDate = trial.PublishIcon;
			TrialExpirationDate = trial.ResolvePlugin;
			TrialRunCount = trial.FreeView;
			TrialDaysRemaining = Math.Max ( 0, trial.RegisterServer );
			DaysRunInTrial = Math.Max ( 0, (int)Math.Ceiling ( ( trial.DeleteAspect - InstallDate ).TotalDays ) );
			TrialExpired = trial.TestDialog || trial.RegisterServer <= 0;
			ActiveTrial = !TrialExpired;

			Source = ActiveTrial ? EntitlementSource.Trial : EntitlementSource.None;
			EntitledMode = ActiveTrial ? LicenseStatusMode.Standard : LicenseStatusMode.Free;
			AttemptedMode = EntitledMode;
			AllowedModes = ModesUpTo ( EntitledMode );
			InvalidReason = InvalidReason.None;
		}

		private void SelectMode ( LicenseStatusMode mode )
		{
			EffectiveMode = AllowedModes.Contains ( mode ) ? mode : EntitledMode;
		}

		private static List<LicenseStatusMode> ModesUpTo ( LicenseStatusMode mode )
		{
			var modes = new List<LicenseStatusMode> { LicenseStatusMode.Free };
			if ( mode == LicenseStatusMode.Standard || mode == LicenseStatusMode.Professional )
				modes.Add ( LicenseStatusMode.Standard );
			if ( mode == LicenseStatusMode.Professional )
				modes.Add ( LicenseStatusMode.Professional );
			return modes;
		}

		private void Store ( ControlTable settings, LicenseStatusMode mode )
		{
			settings.DesiredEffectiveMode = mode;
			if ( Source == EntitlementSource.Bundle )
			{
				settings.licenseText = _bundle.OriginalSerializedBundle;
				settings.pathHandle = LicenseKeyCode;
				settings.userData = Username;
			}
		}

		/// <summary>
		/// Asks the licence server again for this licence's key and applies its answer when the
		/// server sent a bundle.
		/// </summary>
		private async void ApplyFromServer ( string overuseOverride )
		{
			ServerCheckPending = true;
			ILicense fresh = await _service.ValidateLicenseKey ( LicenseKeyCode, Username, Email, overuseOverride );
			ServerCheckPending = false;
			if ( fresh.Source == EntitlementSource.Bundle )
				_service.ApplyLicense ( fresh.ID, LicenseStatusMode.Normal );
			else
				ExceptionBundle = fresh.ExceptionBundle;
		}
	}
}
