namespace MagHubShared
{
    /// <summary>
    /// Enum result values are the return values which specify the result of the attempted connection
    /// </summary> 
    /// <remarks>
    /// The unknown values is all 0? This will prevent any possibility of this value being levaraged in any other way. 
    /// If this is the result value and we do not know what the reason is, we will handle it with the unknown enum vaule. 
    /// The response types MUST NOT change. We've used this to communicate results for so long that the versions can
    /// be mixed and matched and we have to keep the result enum values the same even if they are different enums
    /// </remarks>
    public enum StreamConnectionResult : byte
    {
        /// <summary>
        /// Zero means the reason is unknown. The others are spaced by ten and must keep their
        /// values because mixed versions exchange them.
        /// </summary>
        UnknownFailure = 0,
        Success = 10,
        RejectedForMissingMessages = 20,
        RejectedForClientStreamAlreadyRegistered = 30,
        TempBanned = 40,
        DifferentMachineID = 50,
        BadAuthenticationCredentials = 60,
        ClientDeleted = 70
    }
}
