/*
 * Defines ISquadStorage, which saves, reads and deletes squads, the sessions linked to them, and
 * their summaries and summary entries. The file also declares a license-change delegate and static
 * slots for a license, a squad, and one or several DeploymentInvoker values.
 */
namespace IxdaRex
{
	internal sealed class ConfigToken
	{
		internal static ActionFactory Value;
	}

	internal sealed class ClientOptionsDeviceStream
	{
		/// <summary>
		/// A ReadOnlyCollection wraps a list without copying it, so later changes to the wrapped
		/// list still show through.
		/// </summary>
		internal static System.Collections.ObjectModel.ReadOnlyCollection<DeploymentInvoker> Value;
	}

	public delegate void LicenseChangedHandler(Seldevel.Licensing.ILicense license);

	/// <summary>
	/// Squads are keyed by an int id everywhere except GetSquad, which looks one up by name.
	/// </summary>
	public interface ISquadStorage
	{
		Seldevel.Persistence.ISquad[] GetSquads();
		void DeleteSquad(int squadId);
		void SaveSquad(Seldevel.Persistence.ISquad squad);
		Seldevel.Persistence.ISquad GetSquad(string squadName);
		Seldevel.Persistence.ISquadSession[] GetSquadSessions(int squadId);
		void SaveSquadSession(Seldevel.Persistence.ISquadSession session);
		void DeleteSquadSession(int id);
		/// <summary>
		/// This overload removes a squad session by its code within one squad, rather than by the
		/// session's own id.
		/// </summary>
		void DeleteSquadSession(string code, int squadId);
		void SaveSummary(Seldevel.Persistence.ISquadSummary summary);
		void SaveSummaryEntry(Seldevel.Persistence.ISquadSummaryEntry entry);
		void DeleteSummary(int id);
		/// <summary>
		/// Removes summaries by squad id, whereas DeleteSummary removes one summary by its own id.
		/// </summary>
		void DeleteSummaries(int squadId);
		/// <summary>
		/// Takes a userId alongside the new name.
		/// </summary>
		void RenameSummary(int id, string name, int userId);
		Seldevel.Persistence.ISquadSummary[] GetSummaries(int squadId);
	}

	internal sealed class FunctionAttributeDeviceStream
	{
		internal static Seldevel.Licensing.ILicense Value;
	}

	internal sealed class IconManagerDeviceStream
	{
		internal static Seldevel.Persistence.Squad Value;
	}

	internal sealed class DomainFactory
	{
		internal static DeploymentInvoker Value;
	}

	internal sealed class DialogTokenDeviceStream
	{
		internal static System.Collections.Generic.List<DeploymentInvoker> Value;
	}
}
