/*
 * Maps incrementing sentinel data types to SessionDataType values and back. ReduceMethod tests the
 * given type against five types, each built from a RuntimeTypeHandle returned by a separate
 * ReduceMethod, in a fixed order, and returns the first match. UncheckGroup reverses this with a
 * switch over the same five handles. Both throw ArgumentException for anything they cannot map, so
 * the two must list the same pairs to stay inverse.
 */
using System;

namespace IxdaRex
{
    public static class ServerList
    {
        /// <summary>
        /// The generic and instance overloads both fall through to the Type overload, passing the
        /// type argument or the runtime type of data.
        /// </summary>
        public static MagHubShared.SessionSyncState.SessionDataType ReduceMethod<TData>() where TData : MagHubShared.Messaging.Messages.SentinelMessages.ISentinelMessageIncrementingData
		{
			return ServerList.ReduceMethod(typeof(TData));
		}

		public static MagHubShared.SessionSyncState.SessionDataType ReduceMethod(MagHubShared.Messaging.Messages.SentinelMessages.ISentinelMessageIncrementingData data)
		{
			return ServerList.ReduceMethod(data.GetType());
		}

		/// <summary>
		/// Checks run in the order SampleSet, Route, Host, CommentUpdate, ExceptionBundle. If
		/// ActivatorSettings.ReduceMethod matches more than one, the earlier one wins.
		/// </summary>
		public static MagHubShared.SessionSyncState.SessionDataType ReduceMethod(Type dataType)
		{
			if (ActivatorSettings.ReduceMethod(dataType, Type.GetTypeFromHandle(NetworkCollection.ReduceMethod())))
			{
				return MagHubShared.SessionSyncState.SessionDataType.SampleSet;
			}
			if (ActivatorSettings.ReduceMethod(dataType, Type.GetTypeFromHandle(IconType.ReduceMethod())))
			{
				return MagHubShared.SessionSyncState.SessionDataType.Route;
			}
			if (ActivatorSettings.ReduceMethod(dataType, Type.GetTypeFromHandle(PaneConverter.ReduceMethod())))
			{
				return MagHubShared.SessionSyncState.SessionDataType.Host;
			}
			if (ActivatorSettings.ReduceMethod(dataType, Type.GetTypeFromHandle(LineContext.ReduceMethod())))
			{
				return MagHubShared.SessionSyncState.SessionDataType.CommentUpdate;
			}
			if (ActivatorSettings.ReduceMethod(dataType, Type.GetTypeFromHandle(ControlContext.ReduceMethod())))
			{
				return MagHubShared.SessionSyncState.SessionDataType.ExceptionBundle;
			}
			throw new ArgumentException(string.Format(ImageStream.ReduceMethod(1586), dataType.FullName, ImageStream.ReduceMethod(1661)));
		}

		public static Type UncheckGroup(MagHubShared.SessionSyncState.SessionDataType dataType)
		{
			switch (dataType)
			{
			case MagHubShared.SessionSyncState.SessionDataType.Host:
				return Type.GetTypeFromHandle(PaneConverter.ReduceMethod());
			case MagHubShared.SessionSyncState.SessionDataType.Route:
				return Type.GetTypeFromHandle(IconType.ReduceMethod());
			case MagHubShared.SessionSyncState.SessionDataType.SampleSet:
				return Type.GetTypeFromHandle(NetworkCollection.ReduceMethod());
			case MagHubShared.SessionSyncState.SessionDataType.CommentUpdate:
				return Type.GetTypeFromHandle(LineContext.ReduceMethod());
			case MagHubShared.SessionSyncState.SessionDataType.ExceptionBundle:
				return Type.GetTypeFromHandle(ControlContext.ReduceMethod());
			default:
				throw new ArgumentException(string.Format(ImageStream.ReduceMethod(1692), dataType));
			}
		}
    }
}
