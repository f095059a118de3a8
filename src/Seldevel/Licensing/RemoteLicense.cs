namespace Seldevel.Licensing
{
	using ExceptionManagement;
	using Remoting;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The licence as it travels to a client: a copy of the sent members of the service's licence.
	/// Once ClearOutline has handed it the licence service, Apply, ContinueOveruse and
	/// RefreshFromServer go back to the service by the licence's ID.
	/// </summary>
	[ConstructClass ( ConstructType.All )]
	public class RemoteLicense : ILicense
	{
		private ILicenseService _service;
		private bool _locked;

		public RemoteLicense ()
		{
			AllowedModes = new List<LicenseStatusMode> ();
		}

		public RemoteLicense ( License license )
		{
			ID = license.ID;
			Source = license.Source;
			EntitledMode = license.EntitledMode;
			EffectiveMode = license.EffectiveMode;
			AttemptedMode = license.AttemptedMode;
			TrialDaysRemaining = license.TrialDaysRemaining;
			DaysRunInTrial = license.DaysRunInTrial;
			TrialExpirationDate = license.TrialExpirationDate;
			ExceptionBundle = license.ExceptionBundle;
			Applied = license.Applied;
			ServerCheckPending = license.ServerCheckPending;
			AllowedModes = new List<LicenseStatusMode> ( license.AllowedModes );
			ActiveTrial = license.ActiveTrial;
			TrialExpired = license.TrialExpired;
			TrialRunCount = license.TrialRunCount;
			InstallDate = license.InstallDate;
			LicenseCount = license.LicenseCount;
			LicenseKeyCode = license.LicenseKeyCode;
			MaintenanceGoodThrough = license.MaintenanceGoodThrough;
			MachineID = license.MachineID;
			ProgramVersion = license.ProgramVersion;
			StopDate = license.StopDate;
			CanContinueOveruse = license.CanContinueOveruse;
			OveruseOverrideKey = license.OveruseOverrideKey;
			OveruseMessage = license.OveruseMessage;
			InvalidReason = license.InvalidReason;
			MaintenanceMessage = license.MaintenanceMessage;
			MessageForUser = license.MessageForUser;
			MaintenanceURL = license.MaintenanceURL;
			Username = license.Username;
			Email = license.Email;
			BuildDate = license.BuildDate;
			IsSubscription = license.IsSubscription;
			SubscriptionStatus = license.SubscriptionStatus;
			SubscriptionRenewalDate = license.SubscriptionRenewalDate;
			SubscriptionNeedsServerCheck = license.SubscriptionNeedsServerCheck;
			DebugInfo = license.GetDebugInfo ( false, false );
			CloudConnectEnabled = license.CloudConnectEnabled;
		}

		/// <summary>
		/// Hands this copy the service its calls go back to.
		/// </summary>
		public void ClearOutline ( ILicenseService service )
		{
			_service = service;
		}

		#region members
		public bool IsOK => InvalidReason == InvalidReason.None && EffectiveMode != LicenseStatusMode.Rejected && EffectiveMode != LicenseStatusMode.Unknown;
		public string ID { get; set; }
		public EntitlementSource Source { get; set; }
		public bool Registered => Entitled && !string.IsNullOrEmpty ( LicenseKeyCode );
		public bool Entitled => Source == EntitlementSource.Bundle && InvalidReason == InvalidReason.None;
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
		public DateTime IssueDate => DateTime.MinValue;
		public DateTime ExpirationDate => ActiveTrial ? TrialExpirationDate : DateTime.MinValue;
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
		public bool SimulatorEnabled => false;
		public bool IsSubscription { get; set; }
		public SubscriptionStatus SubscriptionStatus { get; set; }
		public DateTime SubscriptionRenewalDate { get; set; }
		public bool SubscriptionNeedsServerCheck { get; set; }
		public string[] DebugInfo { get; set; }
		public bool CloudConnectEnabled { get; set; }
		#endregion

		public void Apply ( LicenseStatusMode effectiveMode )
		{
			if ( _locked )
				throw new InvalidOperationException ( string.Format ( "License {0} is locked.", ID ) );
			_service.ApplyLicense ( ID, effectiveMode );
		}

		public void ContinueOveruse ()
		{
			_service.ContinueOveruse ( ID );
		}

		public void RefreshFromServer ()
		{
			_service.RefreshFromServer ( ID );
		}

		/// <summary>
		/// Server flags and values stay with the service's licence.
		/// </summary>
		public bool HasServerFlag ( string FlagName ) => false;
		public string ServerValue ( string ParamName ) => string.Empty;

		public void LockLicense ()
		{
			_locked = true;
		}

		public bool IsFreeMode () => EffectiveMode == LicenseStatusMode.Free;
		public bool IsStdMode () => EffectiveMode == LicenseStatusMode.Standard;
		public bool IsProMode () => EffectiveMode == LicenseStatusMode.Professional;
		public bool IsCloudConnectEnabled () => CloudConnectEnabled;

		public void Dispose ()
		{
			_service = null;
		}

		public static implicit operator RemoteLicense ( License license )
		{
			return license == null ? null : new RemoteLicense ( license );
		}

		/// <summary>
		/// A copy never turns back into the service's licence.
		/// </summary>
		public static implicit operator License ( RemoteLicense license )
		{
			return null;
		}
	}
}
