using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using IxdaRex;
using Seldevel.Controller;

namespace IxdaRex
{
	public partial class QueueEventArgs : Remoting.RemotableService, IDisposable, IPingServer
	{
		private partial struct BookmarkToken : IAsyncStateMachine
		{
			void IAsyncStateMachine.MoveNext()
			{
				// keywordsList is the state: -1 while running, 0 while suspended on the hub call,
				// -2 once the task is finished. Any other value starts a fresh run.
				int num = keywordsList;
				QueueEventArgs queueEventArgs = ejn;
				ClientSentinelInfo result;
				try
				{
					TaskAwaiter<ClientSite> awaiter;
					if (num != 0)
					{
						// When InsertFunction reports true, the task completes with null. The hub
						// is not called and the stored settings are left unchanged.
						if (queueEventArgs.InsertFunction())
						{
							keywordsList = -2;
							ejm.SetResult(null);
							return;
						}
						// Here a missing bgj or OrderIcon yields a null result rather than an
						// exception, unlike the other machines in this class. Callers must handle
						// null.
						if (queueEventArgs.bgj?.OrderIcon == null)
						{
							keywordsList = -2;
							ejm.SetResult(null);
							return;
						}
						awaiter = queueEventArgs.bgj.OrderIcon.BatchBuildDirectory(ejo).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							// State 0 sends the resumed call to the else branch. The awaiter is
							// kept in ejp so that branch can take the result.
							num = keywordsList = 0;
							ejp = awaiter;
							// The builder calls MoveNext again when the task finishes. Returning
							// here leaves the caller's task pending.
							ejm.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = ejp;
						// The stored awaiter is cleared so the struct no longer holds on to the
						// finished task.
						ejp = default(TaskAwaiter<ClientSite>);
						num = keywordsList = -1;
					}
					ClientSite result2 = awaiter.GetResult();
					ClientSentinelInfo clientSentinelInfo = ClientSentinelInfo.FromSentinelInfo(result2);
					// The settings are read fresh, extended and saved in one pass. If the save
					// throws, the caller's task faults, even though the hub call has already
					// succeeded.
					MagHubClientSettings magHubClientSettings = queueEventArgs.SettingStorage.GetMagHubClientSettings();
					QueueEventArgs queueEventArgs2 = queueEventArgs;
					magHubClientSettings.SentinelInfos.Add(clientSentinelInfo);
					queueEventArgs2.SettingStorage.SaveMagHubClientSettings(magHubClientSettings);
					result = clientSentinelInfo;
				}
				catch (Exception exception)
				{
					// Every failure, including one from the hub call, goes into the returned task
					// rather than being thrown to the caller.
					keywordsList = -2;
					ejm.SetException(exception);
					return;
				}
				keywordsList = -2;
				ejm.SetResult(result);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				// This only forwards to the builder. It must stay so the boxed copy of the machine
				// is the one that resumes.
				ejm.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct PcitureList : IAsyncStateMachine
		{
			public int keywordsList;

			public AsyncTaskMethodBuilder ejq;

			public QueueEventArgs ejr;

			public string ejs;

			private TaskAwaiter ejt;

			void IAsyncStateMachine.MoveNext()
			{
				int num = keywordsList;
				QueueEventArgs queueEventArgs = ejr;
				try
				{
					TaskAwaiter awaiter;
					if (num != 0)
					{
						if (queueEventArgs.bgj == null)
						{
							// This machine throws when no hub connection is present. It completes
							// without a value, so success is only seen as the absence of an
							// exception.
							throw new Exception(ImageStream.ReduceMethod(160495));
						}
						if (queueEventArgs.bgj.OrderIcon == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160554));
						}
						awaiter = queueEventArgs.bgj.OrderIcon.ExtractAssembly(ejs).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							num = keywordsList = 0;
							ejt = awaiter;
							ejq.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = ejt;
						ejt = default(TaskAwaiter);
						num = keywordsList = -1;
					}
					awaiter.GetResult();
				}
				catch (Exception exception)
				{
					keywordsList = -2;
					ejq.SetException(exception);
					return;
				}
				keywordsList = -2;
				ejq.SetResult();
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				ejq.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct LineEventArgs : IAsyncStateMachine
		{
			public int keywordsList;

			public AsyncTaskMethodBuilder<SentinelInfoWithSessionCounts> eju;

			public QueueEventArgs ejv;

			public long ejw;

			private TaskAwaiter<(int, int, ClientSite)> ejx;

			void IAsyncStateMachine.MoveNext()
			{
				int num = keywordsList;
				QueueEventArgs queueEventArgs = ejv;
				SentinelInfoWithSessionCounts result;
				try
				{
					TaskAwaiter<(int, int, ClientSite)> awaiter;
					if (num != 0)
					{
						// When InsertFunction reports true, the result is null. A missing hub or
						// OrderIcon, on the other hand, throws.
						if (queueEventArgs.InsertFunction())
						{
							keywordsList = -2;
							eju.SetResult(null);
							return;
						}
						if (queueEventArgs.bgj == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160495));
						}
						if (queueEventArgs.bgj.OrderIcon == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160554));
						}
						awaiter = queueEventArgs.bgj.OrderIcon.TestActivity(ejw).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							num = keywordsList = 0;
							ejx = awaiter;
							eju.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = ejx;
						ejx = default(TaskAwaiter<(int, int, ClientSite)>);
						num = keywordsList = -1;
					}
					(int, int, ClientSite) result2 = awaiter.GetResult();
					// The tuple maps by position: Item1 is all sessions and Item2 is associated
					// sessions. For example, (5, 2, site) gives AllSessions 5, AssociatedSessions
					// 2 and Info copied from site.
					result = new SentinelInfoWithSessionCounts
					{
						AllSessions = result2.Item1,
						AssociatedSessions = result2.Item2,
						Info = ClientSentinelInfo.FromSentinelInfo(result2.Item3)
					};
				}
				catch (Exception exception)
				{
					keywordsList = -2;
					eju.SetException(exception);
					return;
				}
				keywordsList = -2;
				eju.SetResult(result);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				eju.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct DockingPaneProvider : IAsyncStateMachine
		{
			public int keywordsList;

			public AsyncTaskMethodBuilder<string> ejy;

			public QueueEventArgs ejz;

			public string eka;

			public string pathHandle;

			private TaskAwaiter<(bool, string)> ekb;

			void IAsyncStateMachine.MoveNext()
			{
				int num = keywordsList;
				QueueEventArgs queueEventArgs = ejz;
				string result;
				try
				{
					TaskAwaiter<(bool, string)> awaiter;
					if (num != 0)
					{
						if (queueEventArgs.bgj == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160495));
						}
						if (queueEventArgs.bgj.OrderIcon == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160554));
						}
						// eka and pathHandle are passed to DeleteDevice in this order. Only the
						// string part of the reply becomes the result.
						awaiter = queueEventArgs.bgj.OrderIcon.DeleteDevice(eka, pathHandle).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							num = keywordsList = 0;
							ekb = awaiter;
							ejy.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = ekb;
						ekb = default(TaskAwaiter<(bool, string)>);
						num = keywordsList = -1;
					}
					(bool, string) result2 = awaiter.GetResult();
					result = result2.Item2;
				}
				catch (Exception exception)
				{
					keywordsList = -2;
					ejy.SetException(exception);
					return;
				}
				keywordsList = -2;
				ejy.SetResult(result);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				ejy.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ProjectScope : IAsyncStateMachine
		{
			public int keywordsList;

			public AsyncTaskMethodBuilder<string> ekc;

			public QueueEventArgs ekd;

			private TaskAwaiter<(bool, string)> eke;

			void IAsyncStateMachine.MoveNext()
			{
				int num = keywordsList;
				QueueEventArgs queueEventArgs = ekd;
				string result;
				try
				{
					TaskAwaiter<(bool, string)> awaiter;
					if (num != 0)
					{
						if (queueEventArgs.bgj == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160495));
						}
						if (queueEventArgs.bgj.OrderIcon == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160554));
						}
						// IncreaseActivity must be true before AttachCondition is called.
						// Otherwise the task faults before the hub is contacted.
						if (!queueEventArgs.bgj.OrderIcon.IncreaseActivity)
						{
							throw new Exception(ImageStream.ReduceMethod(160613));
						}
						awaiter = queueEventArgs.bgj.OrderIcon.AttachCondition().GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							num = keywordsList = 0;
							eke = awaiter;
							ekc.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = eke;
						eke = default(TaskAwaiter<(bool, string)>);
						num = keywordsList = -1;
					}
					(bool, string) result2 = awaiter.GetResult();
					// A false flag turns the hub's text into the exception message. A true flag
					// returns that same text as the result.
					if (!result2.Item1)
					{
						throw new Exception(result2.Item2);
					}
					result = result2.Item2;
				}
				catch (Exception exception)
				{
					keywordsList = -2;
					ekc.SetException(exception);
					return;
				}
				keywordsList = -2;
				ekc.SetResult(result);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				ekc.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct Network : IAsyncStateMachine
		{
			public int keywordsList;

			public AsyncTaskMethodBuilder<string> ekf;

			public QueueEventArgs ekg;

			public string ekh;

			private TaskAwaiter<(bool, string)> eki;

			void IAsyncStateMachine.MoveNext()
			{
				int num = keywordsList;
				QueueEventArgs queueEventArgs = ekg;
				string result;
				try
				{
					TaskAwaiter<(bool, string)> awaiter;
					if (num != 0)
					{
						if (queueEventArgs.bgj == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160704));
						}
						if (queueEventArgs.bgj.OrderIcon == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160763));
						}
						// The same three preconditions apply as in ProjectScope, but with their
						// own messages.
						if (!queueEventArgs.bgj.OrderIcon.IncreaseActivity)
						{
							throw new Exception(ImageStream.ReduceMethod(160822));
						}
						awaiter = queueEventArgs.bgj.OrderIcon.DetachCommand(ekh).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							num = keywordsList = 0;
							eki = awaiter;
							ekf.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = eki;
						eki = default(TaskAwaiter<(bool, string)>);
						num = keywordsList = -1;
					}
					(bool, string) result2 = awaiter.GetResult();
					// A refusal from DetachCommand surfaces as an exception carrying the hub's
					// text.
					if (!result2.Item1)
					{
						throw new Exception(result2.Item2);
					}
					result = result2.Item2;
				}
				catch (Exception exception)
				{
					keywordsList = -2;
					ekf.SetException(exception);
					return;
				}
				keywordsList = -2;
				ekf.SetResult(result);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				ekf.SetStateMachine(stateMachine);
			}
		}

		[StructLayout(LayoutKind.Auto)]
		private struct ComponentQueue : IAsyncStateMachine
		{
			public int keywordsList;

			public AsyncTaskMethodBuilder<string> ekj;

			public QueueEventArgs ekk;

			public string ekl;

			private TaskAwaiter<(bool, string)> ekm;

			void IAsyncStateMachine.MoveNext()
			{
				int num = keywordsList;
				QueueEventArgs queueEventArgs = ekk;
				string result;
				try
				{
					TaskAwaiter<(bool, string)> awaiter;
					if (num != 0)
					{
						if (queueEventArgs.bgj == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160704));
						}
						if (queueEventArgs.bgj.OrderIcon == null)
						{
							throw new Exception(ImageStream.ReduceMethod(160763));
						}
						if (!queueEventArgs.bgj.OrderIcon.IncreaseActivity)
						{
							throw new Exception(ImageStream.ReduceMethod(160822));
						}
						awaiter = queueEventArgs.bgj.OrderIcon.JoinSymbol(ekl).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							num = keywordsList = 0;
							ekm = awaiter;
							ekj.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					else
					{
						awaiter = ekm;
						ekm = default(TaskAwaiter<(bool, string)>);
						num = keywordsList = -1;
					}
					(bool, string) result2 = awaiter.GetResult();
					// A refusal from JoinSymbol surfaces as an exception carrying the hub's text.
					if (!result2.Item1)
					{
						throw new Exception(result2.Item2);
					}
					result = result2.Item2;
				}
				catch (Exception exception)
				{
					keywordsList = -2;
					ekj.SetException(exception);
					return;
				}
				keywordsList = -2;
				ekj.SetResult(result);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				ekj.SetStateMachine(stateMachine);
			}
		}

		private sealed class TreeNodeScope
		{
			public string keywordsList;

			internal bool ReduceMethod(Seldevel.PacketGenerator.PacketGenInfo keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.ID, this.keywordsList);
			}
		}

		private sealed class LineService
		{
			public string keywordsList;

			internal bool ReduceMethod(PartitionConverter keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.UniqueID, this.keywordsList);
			}
		}

		private sealed class PcitureInfo
		{
			public string keywordsList;

			internal bool ReduceMethod(PartitionConverter keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.UniqueID, this.keywordsList);
			}
		}

		private sealed class BitmapTree
		{
			public Seldevel.Model.ISummaryChangedEventArgs keywordsList;

			internal bool ReduceMethod(PartitionConverter keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.UniqueID, this.keywordsList.SummaryGuid);
			}

			internal bool UncheckGroup(PartitionConverter keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.UniqueID, this.keywordsList.SummaryGuid);
			}
		}

		private sealed class DiskFactory
		{
			public int keywordsList;

			internal bool ReduceMethod(Seldevel.Model.ISummaryDetails keywordsList)
			{
				// An entry matches when its Name equals the int formatted through the format
				// string. The comparison is by text, not by number.
				return AspectTable.ReduceMethod(keywordsList.Name, string.Format(ImageStream.ReduceMethod(77295), this.keywordsList));
			}
		}

		private sealed class SelectionType
		{
			public string keywordsList;

			internal bool ReduceMethod(PartitionConverter keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.UniqueID, this.keywordsList);
			}
		}

		private sealed class ReferenceSet
		{
			public MagHubShared.SessionSyncState.MagnetoSessionSyncState keywordsList;

			internal bool ReduceMethod(ConditionAttribute keywordsList)
			{
				// Only entries in Magneto mode can match. Entries in any other mode are rejected
				// before the IDs are compared.
				if (keywordsList.bda == CollectorMode.Magneto)
				{
					return keywordsList.AllocateActivator == this.keywordsList.SessionID;
				}
				return false;
			}
		}

		private sealed class EditorLayout
		{
			public MagHubShared.Messaging.Messages.MagnetoMessages.LndRequestMessage keywordsList;

			public QueueEventArgs ekn;
		}

		private sealed class DeploymentConverter
		{
			public PcitureSettings keywordsList;

			public EditorLayout eko;

			internal void ReduceMethod()
			{
				// Removing the request and disposing its settings happen under the same lock on
				// bid. Another thread holding that lock never sees the entry once it is disposed.
				// The Remove result is not used, so a missing key still disposes.
				lock (eko.ekn.bid)
				{
					bool flag = eko.ekn.bid.Remove(eko.keywordsList.RequestGuid);
					keywordsList.Dispose();
				}
			}
		}

		private sealed class LineFactory
		{
			public MagHubShared.Messaging.Messages.HubMessages.AdminSessionAppropriationMessage keywordsList;

			internal bool ReduceMethod(Seldevel.Persistence.ISessionSnapshot keywordsList)
			{
				// Both the sentinel ID and the session ID must match. The same session ID on
				// another sentinel does not count.
				if (keywordsList.HubSentinelID == this.keywordsList.SentinelID)
				{
					return keywordsList.HubSessionID == this.keywordsList.SessionID;
				}
				return false;
			}
		}

		private sealed class DiskContext
		{
			public MagHubShared.Messaging.Messages.HubMessages.SentinelDeletedMessage keywordsList;

			internal bool ReduceMethod(Seldevel.Persistence.ISessionSnapshot keywordsList)
			{
				// This matches every snapshot of the deleted sentinel, whatever its session.
				return keywordsList.HubSentinelID == this.keywordsList.SentinelID;
			}
		}

		private sealed class PageService
		{
			public long keywordsList;

			internal bool ReduceMethod(Seldevel.Persistence.ISessionSnapshot keywordsList)
			{
				// This matches every snapshot whose HubSentinelID equals the captured ID.
				return keywordsList.HubSentinelID == this.keywordsList;
			}
		}

		private sealed class TreeNodeSet
		{
			public string keywordsList;

			internal bool ReduceMethod(ConditionAttribute keywordsList)
			{
				return ContextTree.ReduceMethod(keywordsList.SentinelID, this.keywordsList);
			}
		}

		private sealed class ComponentInfo
		{
			public ConditionAttribute keywordsList;

			internal bool ReduceMethod(MagHubShared.SessionSyncState.SentinelSessionSyncState keywordsList)
			{
				// This matches sync states by the entry's AllocateActivator, not by its SessionID.
				return keywordsList.SessionID == this.keywordsList.AllocateActivator;
			}
		}

		private sealed class DiskInfo
		{
			public MagHubShared.Messaging.Messages.HubMessages.SessionDeletedMessage keywordsList;

			public string ekp;

			internal bool ReduceMethod(DatabaseFactory keywordsList)
			{
				return keywordsList.HubSessionID == this.keywordsList.SessionID;
			}

			internal bool UncheckGroup(DatabaseFactory keywordsList)
			{
				// Only Sentinel-mode entries whose DbID equals the deleted session ID match.
				// ReduceMethod instead compares HubSessionID and ignores the mode.
				if (keywordsList.CollectorMode == CollectorMode.Sentinel)
				{
					return keywordsList.DbID == this.keywordsList.SessionID;
				}
				return false;
			}

			internal bool UpdateMemory(ConditionAttribute keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.SessionID, ekp);
			}

			internal bool LoadPackage(ConditionAttribute keywordsList)
			{
				return AspectTable.ReduceMethod(keywordsList.SessionID, ekp);
			}
		}

		private sealed class DatabaseProvider
		{
			public ConditionAttribute keywordsList;

			internal bool ReduceMethod(ConditionAttribute keywordsList)
			{
				// This compares by reference, so an equal but separate instance does not match.
				return ReferenceEquals(keywordsList, this.keywordsList);
			}
		}

		private sealed class NodeResolver
		{
			public ConditionAttribute keywordsList;

			public Seldevel.Model.ProgressInfo ekq;

			public QueueEventArgs ekr;

			internal void ReduceMethod()
			{
				try
				{
					// EntireDataAggregationRequired is cleared only after SortDockingPane returns
					// normally. A cancellation or an error leaves the flag set, so aggregation is
					// asked for again.
					keywordsList.SortDockingPane(ekq);
					keywordsList.EntireDataAggregationRequired = false;
				}
				catch (OperationCanceledException)
				{
				}
				catch (Exception exception)
				{
					// The handler is read into a local once, so a concurrent unsubscribe cannot
					// null it between the check and the call. Errors with no subscriber are
					// dropped.
					OutlineLayout outlineLayout = ekr.bhb;
					if (outlineLayout != null)
					{
						outlineLayout(exception);
					}
				}
				finally
				{
					// ekq is disposed in every case. SetCurrentOperationCompleted still runs on it
					// afterwards, but only when no exception other than those caught escapes the
					// try.
					ekq?.Dispose();
				}
				ekq?.SetCurrentOperationCompleted();
			}
		}

		private sealed class ActivityProvider
		{
			public string keywordsList;

			internal bool ReduceMethod(ConditionAttribute keywordsList)
			{
				// This matches on CollectorID, not on SessionID.
				return AspectTable.ReduceMethod(keywordsList.CollectorID, this.keywordsList);
			}
		}
	}
}
