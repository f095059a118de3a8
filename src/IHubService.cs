using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// The hub's management calls for this client's Sentinels (PcitureEditor.MarkMenu). Calls that
    /// return a string return an error message, or null on success.
    /// </summary>
    public interface IHubService
    {
        ClientSentinelInfo[] GetSentinels();

        bool StartLndOnSentinel(long sentinelID, string requestGuid, bool useArp, bool useSsdp, bool useSubnetping, bool useZeroconf);

        bool StopLndOnSentinel(long sentinelID, string requestGuid);

        ClientSentinelInfo CreateSentinel(string sentinelName);

        void DeleteSentinel(string sentinelUniqueID);

        SentinelInfoWithSessionCounts GetSentinelInfo(long hubSentinelID);

        string SendSentinelMagicLink(string hostName, string port, string userName, string password, string sentinelUniqueID, string destinationEmail);

        string GetAutoSentinelConfigLink(string hostName, string port, string userName, string password, out string link);

        string GetSentinelConfigLink(string hostName, string port, string userName, string password, string sentinelUniqueID, out string link);

        string SendSentinelAutoConfigLink(string hostName, string port, string userName, string password, string destinationEmail);
    }
}
