/*
 * Bundles one session's incremental data into a single message, with one array slot per data kind
 * at keys 1 to 5, and SetDataProp routes a generically typed array into the matching slot.
 */
using System;
using MagHubShared.SessionSyncState;
using MessagePack;
using IxdaRex;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [TextFileInfo(MagHubMessageRootType.SentinelMessage, 7)]
    [MessagePackObject(false)]
    public class BatchUpdateMessage
    {
        public BatchUpdateMessage() { }
        /// <summary>
        /// Every array slot starts null, and a message filled through SetDataProp sets only the
        /// slots it was called for, so readers have to handle null arrays.
        /// </summary>
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SessionID { get; set; }
        [MsgPack.Serialization.MessagePackMember(1)]
        [MessagePack.Key(1)]
        public HostMessageData[] HostUpdates { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public RouteMessageData[] NewRoutes { get; set; }
        [MsgPack.Serialization.MessagePackMember(3)]
        [MessagePack.Key(3)]
        public SampleSetMessageData[] NewSampleSets { get; set; }
        [MessagePack.Key(4)]
        [MsgPack.Serialization.MessagePackMember(4)]
        public CommentMessageData[] CommentUpdates { get; set; }
        [MessagePack.Key(5)]
        [MsgPack.Serialization.MessagePackMember(5)]
        public ExceptionBundleMessageData[] ExceptionBundles { get; set; }

        /// <summary>
        /// Picks the slot from the array's runtime type. Array covariance lets a RouteMessageData[]
        /// passed as ISentinelMessageIncrementingData[] match, but an array created with the
        /// interface as its element type matches no test and throws, even if every item in it is a
        /// route. The array reference is stored without copying, and a second call for the same
        /// kind replaces the first. A null argument fails every is test and then throws
        /// NullReferenceException at GetType.
        /// </summary>
        public void SetDataProp(ISentinelMessageIncrementingData[] dataArray)
        {
            if (dataArray is SampleSetMessageData[] sampleSetAry)
                NewSampleSets = sampleSetAry;
            else if (dataArray is RouteMessageData[] routeArray)
                NewRoutes = routeArray;
            else if (dataArray is HostMessageData[] hostArray)
                HostUpdates = hostArray;
            else if (dataArray is CommentMessageData[] commentAry)
                CommentUpdates = commentAry;
            else if (dataArray is ExceptionBundleMessageData[] exceptionBundles)
                ExceptionBundles = exceptionBundles;
            else
                throw new ArgumentException($"unsupported message data type {dataArray.GetType()}");
        }
    }
}
