/*
 * Adds ISessionSyncState extension methods that treat its five Last...ID counters as a table
 * indexed by SessionDataType, an equality test on those counters, and a conversion from
 * Seldevel.Persistence.ISessionSyncState into a new MagnetoSessionSyncState. GetLastUpdateID and
 * SetLastUpdateID map the same five enum cases to the same five properties and throw
 * ArgumentException for any other value, so the two switches have to change together. Because they
 * work through the interface, both methods serve MagnetoSessionSyncState and
 * SentinelSessionSyncState alike.
 */
using System;
using MagHubShared;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    public static class SessionSyncStateExtensions
    {
        /// <summary>
        /// Example: for SessionDataType.Route on a state whose LastRouteID is 42, the switch picks
        /// that case and returns 42. The switch runs before syncState is touched, so an unhandled
        /// value throws ArgumentException even when syncState is null, while a handled value on a
        /// null syncState throws NullReferenceException.
        /// </summary>
        public static Int64 GetLastUpdateID(this ISessionSyncState syncState, MagHubShared.SessionSyncState.SessionDataType dataType)
        {
            Int64 lastUpdateID;

            switch (dataType)
            {
                case MagHubShared.SessionSyncState.SessionDataType.Host:
                    lastUpdateID = syncState.LastHostUpdateID;
                    break;
                case MagHubShared.SessionSyncState.SessionDataType.Route:
                    lastUpdateID = syncState.LastRouteID;
                    break;
                case MagHubShared.SessionSyncState.SessionDataType.SampleSet:
                    lastUpdateID = syncState.LastSampleSetID;
                    break;
                case MagHubShared.SessionSyncState.SessionDataType.ExceptionBundle:
                    lastUpdateID = syncState.LastExceptionBundleID;
                    break;
                case MagHubShared.SessionSyncState.SessionDataType.CommentUpdate:
                    lastUpdateID = syncState.LastCommentUpdateID;
                    break;

                default:
                    throw new System.ArgumentException(
                        string.Format("Unknown {0} provided to SessionSyncState.GetLastUpdateID: {1}",
                            nameof(MagHubShared.SessionSyncState.SessionDataType), dataType));
            }

            return (lastUpdateID);
        }

        /// <summary>
        /// Writes newValue without comparing it to the current counter, so it can lower a value as
        /// well as raise it. An unknown kind throws before anything is written.
        /// </summary>
        public static void SetLastUpdateID(this ISessionSyncState syncState, MagHubShared.SessionSyncState.SessionDataType dataType, Int64 newValue)
        {
            switch (dataType)
            {
                case MagHubShared.SessionSyncState.SessionDataType.Host:
                    syncState.LastHostUpdateID = newValue;
                    break;

                case MagHubShared.SessionSyncState.SessionDataType.Route:
                    syncState.LastRouteID = newValue;
                    break;

                case MagHubShared.SessionSyncState.SessionDataType.SampleSet:
                    syncState.LastSampleSetID = newValue;
                    break;

                case MagHubShared.SessionSyncState.SessionDataType.ExceptionBundle:
                    syncState.LastExceptionBundleID = newValue;
                    break;

                case MagHubShared.SessionSyncState.SessionDataType.CommentUpdate:
                    syncState.LastCommentUpdateID = newValue;
                    break;

                default:
                    throw new System.ArgumentException(
                        string
                            .Format("Unknown {0} provided to SessionSyncState.GetLastUpdateID: {1}",
                                nameof(MagHubShared.SessionSyncState.SessionDataType), dataType));
            }
            return;
        }

        /// <summary>
        /// Compares only the five counters and ignores SentinelID, SessionID, unique IDs,
        /// TraceStatus and configuration. Two states of different sessions with equal counters, for
        /// example two new states with every counter at 0, return true. Since only interface
        /// members are read, it can compare a Magneto state with a Sentinel state, and a null
        /// otherState throws NullReferenceException.
        /// </summary>
        public static bool IsEqualTo(this ISessionSyncState syncState, ISessionSyncState otherState)
        {
            if
            (
                (syncState.LastRouteID == otherState.LastRouteID) &&
                (syncState.LastSampleSetID == otherState.LastSampleSetID) &&
                (syncState.LastHostUpdateID == otherState.LastHostUpdateID) &&
                (syncState.LastCommentUpdateID == otherState.LastCommentUpdateID) &&
                (syncState.LastExceptionBundleID == otherState.LastExceptionBundleID)
            )

            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A stored session's sync state as the hub viewer keeps it.
        /// </summary>
        internal static MagnetoSessionSyncState IncreaseAddin(this Seldevel.Persistence.ISessionSyncState state)
        {
            // Maps HubSentinelID and HubSessionID onto SentinelID and SessionID, and copies
            // SessionUniqueID plus the host, route, sample set and comment counters. Properties
            // not named in the initializer keep their default values.
            return new MagnetoSessionSyncState
            {
                SentinelID = state.HubSentinelID,
                SessionID = state.HubSessionID,
                SessionUniqueID = state.SessionUniqueID,
                LastHostUpdateID = state.LastHostUpdateID,
                LastRouteID = state.LastRouteID,
                LastSampleSetID = state.LastSampleSetID,
                LastCommentUpdateID = state.LastCommentUpdateID
            };
        }
    }
}
