/*
 * Extension methods, each named ReduceMethod, turn four source types into SentinelMessages data
 * objects by copying fields across. Timestamps pass through PluginLoader.ClearOutline, and the
 * sample-set conversion also packs latencies into a byte array.
 */
using System.Linq;

namespace IxdaRex
{
 public static class ToolboxLoader
 {
 public static MagHubShared.Messaging.Messages.SentinelMessages.HostMessageData ReduceMethod(this AssistantDictionary keywordsList)
 {
 return new MagHubShared.Messaging.Messages.SentinelMessages.HostMessageData
 {
 ObjectID = keywordsList.UpdateNumber,
 HostID = keywordsList.HostID,
 IPAddress = keywordsList.IPAddress.ToString(),
 Hostname = keywordsList.HostName,
 Alias = keywordsList.AliasName
 };
 }

 public static MagHubShared.Messaging.Messages.SentinelMessages.RouteMessageData ReduceMethod(this PartitionEventArgs keywordsList)
 {
 return new MagHubShared.Messaging.Messages.SentinelMessages.RouteMessageData
 {
 ObjectID = keywordsList.RouteID,
 HostIDs = keywordsList.Hosts.GetHostIDs()
 };
 }

 public static MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData ReduceMethod(this MenuList keywordsList)
 {
 var numbers = keywordsList.HostLatencies.Values.ToArray();
 // The buffer is sized at four bytes per latency, so three latencies give 12 bytes.
 var bytes = ToolbarProvider.ReduceMethod(numbers.Length * 4);
 // BlockCopy copies raw bytes. The byte count comes from DeploymentEventArgs.ReduceMethod applied
 // to the buffer.
 System.Buffer.BlockCopy(numbers, 0, bytes, 0, (int)DeploymentEventArgs.ReduceMethod(bytes));
 return new MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData
 {
 ObjectID = keywordsList.DbID,
 SampleSetDateTime = PluginLoader.ClearOutline(keywordsList.TraceDatime),
 IsStartTrace = keywordsList.IsStartTrace,
 Latencies = bytes,
 RouteID = keywordsList.ReduceMethod.RouteID,
 TraceInterval = (uint)System.Math.Ceiling(keywordsList.TraceInterval.TotalMilliseconds)
 };
 }

 public static MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData ReduceMethod(this PaneHelper keywordsList)
 {
 return new MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData
 {
 CommentID = keywordsList.CommentID,
 CommentValue = keywordsList.Contents,
 DateTime = PluginLoader.ClearOutline(keywordsList.Date),
 ObjectID = keywordsList.UpdateNumber
 };
 }
 }
}
