/*
 * Runs three long-running background loops, all started by the constructor. The send loop sends
 * queued packets one at a time through per-type generators, pacing each send by the previous
 * packet's TimeToSend. The response loop passes packets returned by generators to the callback
 * registered for their collector. The schedule loop fires the earliest due schedule entry once the
 * send queue is empty. Callers and loops share the queue, the generators and the schedules under
 * pendingLock and schedulesLock, and wait handles wake the loops when work arrives. CleanFile,
 * also called by Dispose, cancels the loops, wakes them and stops every generator.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Priority_Queue;
using Seldevel.PacketGenerator;
using static System.Math;

namespace IxdaRex
{
	public class DiskDictionary : IDisposable
	{
		private DomainOptions exceptionHandlers;

		/// <summary>
		/// Bounds, in 100 ns ticks, on the interval handed to a firing schedule entry: 500000 ticks
		/// is 50 ms and 2500 ticks is 0.25 ms.
		/// </summary>
		private const long MaxScheduleIntervalTicks = 500000;
		private const long MinScheduleIntervalTicks = 2500;

		/// <summary>
		/// The send queue. Index 0 is the next packet to send, and it is guarded by pendingLock.
		/// </summary>
		private readonly List<PacketInformation> pendingPackets = new List<PacketInformation>();
		/// <summary>
		/// Also guards the generators dictionary, so generator creation and the choice of the next
		/// packet never interleave.
		/// </summary>
		private readonly object pendingLock = new object();

		private Action threadPrioritySetter;
		private Action sendThreadStarted;

		private readonly Dictionary<string, IPacketGenerator> generators = new Dictionary<string, IPacketGenerator>();

		/// <summary>
		/// Auto-reset signal that wakes SendLoop when packets are queued or on shutdown.
		/// </summary>
		private readonly EventWaitHandle pendingSignal = new EventWaitHandle(false, EventResetMode.AutoReset);
		private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

		/// <summary>
		/// Per-collector callbacks, added by RebuildMenuItem and removed by AddNode. Both loops and
		/// OnContextException look them up by collector id.
		/// </summary>
		private readonly ConcurrentDictionary<string, DockingPaneSettings> collectorSettings = new ConcurrentDictionary<string, DockingPaneSettings>();

		/// <summary>
		/// Filled from generator response events and drained by ResponseLoop. It is locked on
		/// itself rather than on pendingLock.
		/// </summary>
		private readonly Queue<PacketInformation> responses = new Queue<PacketInformation>();
		private readonly AutoResetEvent responseSignal = new AutoResetEvent(false);

		/// <summary>
		/// Kept sorted by When in ascending order by LoadPackage, so the first element is always
		/// the next one due.
		/// </summary>
		private readonly List<DeploymentManager> schedules = new List<DeploymentManager>();
		private readonly object schedulesLock = new object();
		private readonly AutoResetEvent scheduleSignal = new AutoResetEvent(false);

		/// <summary>
		/// Static, so it is shared by all instances. GetGenerator looks up generator info here by
		/// ID.
		/// </summary>
		public static readonly List<PacketGenInfo> aib = new List<PacketGenInfo>();

		/// <summary>
		/// The next send is allowed once now reaches lastSendTicks + sendIntervalTicks. Only
		/// SendLoop writes these two fields.
		/// </summary>
		private long lastSendTicks;
		private long sendIntervalTicks;

		public DiskDictionary ( Action threadPrioritySetter , Action sendThreadStarted)
		{
			this.threadPrioritySetter = threadPrioritySetter;
			this.sendThreadStarted = sendThreadStarted;

			// The tasks are not stored; each loop runs until cancellation is requested through
			// CleanFile.
			var sendTask = Task.Factory.StartNew(SendLoop, TaskCreationOptions.LongRunning);
			var responseTask = Task.Factory.StartNew(ResponseLoop, TaskCreationOptions.LongRunning);
			var scheduleTask = Task.Factory.StartNew(ScheduleLoop, TaskCreationOptions.LongRunning);
		}

		/// <summary>
		/// Lock-free add and remove. The current delegate is read and combined with the handler,
		/// and the result is stored only if no other thread replaced the field in between;
		/// otherwise the loop retries with the newer value.
		/// </summary>
		public event DomainOptions ReduceMethod
		{
			add
			{
				DomainOptions origError;
				DomainOptions temp;

				do
				{
					origError = exceptionHandlers;
					temp = (DomainOptions)Delegate.Combine(origError, value);
				} while (Interlocked.CompareExchange(ref exceptionHandlers, temp, origError) != origError);
			}

			remove
			{
				DomainOptions origError;
				DomainOptions temp;

				do
				{
					origError = exceptionHandlers;
					temp = (DomainOptions)Delegate.Remove(origError, value);
				} while (Interlocked.CompareExchange(ref exceptionHandlers, temp, origError) != origError);
			}
		}

		/// <summary>
		/// Drops queued packets for the given collector and trace time whose Hop exceeds maxHop,
		/// keeping target probes. For example, with maxHop 5, hops 6 and 7 are removed and hop 5
		/// stays.
		/// </summary>
		public void UncheckGroup(string collectorId , DateTime traceDateTime , ushort maxHop)
		{
			lock (pendingLock)
			{
				// Iterates backwards so that RemoveAt only shifts entries that have already been
				// visited.
				for (var index = pendingPackets.Count - 1; index >= 0; index--)
				{
					PacketInformation dispatch = pendingPackets[index];
					if (dispatch.CollectorID == collectorId)
					{
						if (dispatch.TraceDateTime == traceDateTime)
						{
							if (!dispatch.IsTargetProbe && dispatch.Hop > maxHop)
							{
								pendingPackets.RemoveAt(index);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only while the send queue is empty, so schedule entries fire between bursts of
		/// packets rather than during them.
		/// </summary>
		private void ScheduleLoop()
		{
			Thread.CurrentThread.Name = StoreTree.ClearTextFile(43502);
			long? noSchedule = default;
			while (!cancellation.IsCancellationRequested)
			{
				long now;

				var delta = 0L;
				var hops = 0L;
				var fastestTracePeriodTicks = long.MaxValue;
				// Stays as this value unless the head entry is due, and ClearTextFile is then
				// called on it when it is non-null.
				DeploymentManager selectedOptics = StoreLayout.currentWrapper;


				if (pendingPackets.Count == 0)
				{
					lock (schedulesLock)
					{
						now = MethodSet.ReduceMethod();

						var prevOptics = schedules.FirstOrDefault();
						// Only the head entry can fire, because the list is sorted by When.
						if (prevOptics != null && prevOptics.When <= now)
						{
							selectedOptics = prevOptics;
							// Hop counts are summed over every scheduled entry, including the one
							// firing, and the shortest trace interval among them is kept.
							foreach (DeploymentManager optics in schedules)
							{
								hops += optics.MostRecentHopCount;
								if (optics.TraceInterval.Ticks < fastestTracePeriodTicks)
								{
									fastestTracePeriodTicks = optics.TraceInterval.Ticks;
								}
							}

							var ignore = schedules.Remove(prevOptics);
						}

						long? nextWhen;
						var nextOptics = schedules.FirstOrDefault();
						if (nextOptics == null)
						{
							noSchedule = null;
							nextWhen = noSchedule;
						}
						else
						{
							nextWhen = nextOptics.When;
						}

						if (nextWhen != null)
						{
							// A negative delta, meaning the next entry is already overdue, becomes
							// a 1 ms wait below.
							delta = nextWhen.Value - now;
						}
					}

					// The firing entry's interval is the shortest trace interval split across all
					// hops, clamped to the tick bounds. For example, 100 hops and a 100 ms
					// interval (1,000,000 ticks) give 10,000 ticks. 10 hops and 1 s give 1,000,000
					// ticks, capped at 500000. With no hops the result is 500000.
					selectedOptics?.ClearTextFile(TimeSpan.FromTicks(Min(hops > 0 ? Max(fastestTracePeriodTicks / hops , MinScheduleIntervalTicks) : MaxScheduleIntervalTicks , MaxScheduleIntervalTicks)));
				}

				// Waits until the next entry is due, or until LoadPackage, SendLoop emptying the
				// queue, or CleanFile signals. For example, 35000 ticks gives a 3 ms wait and 5000
				// ticks gives 1 ms.
				if (delta != 0)
				{
					var intDelta = (int) (delta / TimeSpan.TicksPerMillisecond);
					var ignore = scheduleSignal.WaitOne(intDelta <= 1 ? 1 : intDelta);
				}
				else
				{
					// A zero delta, such as when no entry is next or the queue was not empty,
					// waits until signalled.
					var ignore = scheduleSignal.WaitOne();
				}

			}
		}

		/// <summary>
		/// Replaces any existing entry for the same collector, re-sorts the list by When and wakes
		/// ScheduleLoop. RemoveSchedule takes schedulesLock again, which is allowed because Monitor
		/// locks are re-entrant.
		/// </summary>
		public void LoadPackage ( DeploymentManager schedule ) 
		{
			lock ( schedulesLock ) 
			{
				RemoveSchedule ( schedule.CollectorID ) ;

				schedules.Add ( schedule ) ;
				schedules.Sort ( ( node , other ) => node.When.CompareTo ( other.When ) ) ;

				var ignore = scheduleSignal.Set ( ) ;
			}

			var ign2 = scheduleSignal.Set ( ) ;
		}

		/// <summary>
		/// Removes the first entry whose CollectorID matches. When none matches, the
		/// StoreLayout.currentWrapper value is removed instead if it is non-null.
		/// </summary>
		private void RemoveSchedule ( string collectorId ) 
		{
			lock ( schedulesLock ) 
			{
				DeploymentManager selectedOptics = StoreLayout.currentWrapper ;
				foreach ( DeploymentManager optics in schedules ) 
				{
					if ( optics.CollectorID == collectorId ) 
					{
						selectedOptics = optics ;
						break ;
					}
				}


				if ( selectedOptics != null ) 
				{
					var ignore = schedules.Remove ( selectedOptics ) ;
				}
			}
		}

		public void BatchBuildPage(string collectorId)
		{
			RemoveSchedule ( collectorId ) ;
		}

		/// <summary>
		/// Exceptions with no collector id go straight to the global handlers. Otherwise one level
		/// of wrapping is removed when IconScope.ClearTextFile reports exactly one inner exception,
		/// and the result goes to that collector's callback, or to the global handlers if the
		/// collector is not registered.
		/// </summary>
		private void OnContextException(Exception exception , string collectorId)
		{
			if (collectorId == null)
			{
				exceptionHandlers?.Invoke(exception);
				return;
			}

			if (IconScope.ClearTextFile(exception) != null && ( IconScope.ClearTextFile ( exception ).InnerExceptions.Count == 1)) 
			{
				exception = exception.InnerException;
			}
			if (collectorSettings.TryGetValue(collectorId,
				out var settings))
			{
				settings.EngineContextExceptionCallback(exception);
			}
			else
			{
				exceptionHandlers?.Invoke(exception);
			}
		}

		/// <summary>
		/// Runs on the generator's thread. It only enqueues and signals, so collector callbacks run
		/// on the ResponseLoop thread instead.
		/// </summary>
		private void OnPacketResponse(object sender, PacketInformation packet)
		{
			lock (responses)
			{
				responses.Enqueue(packet);
			}
			var ignore = responseSignal.Set();
		}

		private void ResponseLoop()
		{
			Thread.CurrentThread.Name = StoreTree.ClearTextFile(43551);
			try
			{
				var available = new List<PacketInformation>();
				while (!cancellation.IsCancellationRequested)
				{
					var ignore = responseSignal.WaitOne();

					lock (responses)
					{
						// The whole queue is drained under the lock, and the callbacks then run
						// outside it, so a slow callback does not block generators from
						// enqueueing.
						while (responses.Count > 0)
						{
							available.Add(responses.Dequeue());
						}
					}

					foreach (var collected in available)
					{
						try
						{
							// A packet whose collector is not registered is dropped. A callback
							// exception is reported and does not stop the loop.
							if (collectorSettings.TryGetValue(collected.CollectorID , out var settings))
							{
								settings.PacketResponseCallback(collected);
							}
						}
						catch (Exception ex)
						{
							exceptionHandlers?.Invoke(ex);
						}
					}

					available.Clear();
				}
			}
			catch (OperationCanceledException)
			{
				// shutting down, ignore
			}
		}

		/// <summary>
		/// Appends to the tail of the queue.
		/// </summary>
		public void TestDirectory(params PacketInformation[] packets)
		{
			lock (pendingLock)
			{
				pendingPackets.AddRange(packets);
				var ignore = pendingSignal.Set();
			}
		}

		/// <summary>
		/// Inserts at the head of the queue, keeping the array's order, so these packets go out
		/// before those already queued.
		/// </summary>
		public void CheckTextFile(params PacketInformation[] packets)
		{
			lock (pendingLock)
			{
				pendingPackets.InsertRange(0, packets);
				pendingSignal.Set();
			}
		}

		/// <summary>
		/// Registering an id that is already present throws.
		/// </summary>
		public void RebuildMenuItem(string collectorId , DockingPaneSettings settings)
		{
			if (!collectorSettings.TryAdd(collectorId, settings))
			{
				throw new ArgumentException(StoreTree.ClearTextFile(43608));
			}
		}

		/// <summary>
		/// Unregisters a collector. An unknown id is ignored, and the method throws only if removal
		/// failed while the key is still present.
		/// </summary>
		public void AddNode(string collectorId)
		{
			if (!collectorSettings.TryRemove(collectorId, out var settings))
			{
				if (collectorSettings.ContainsKey(collectorId))
				{
					throw new Exception(StoreTree.ClearTextFile(43663));
				}
			}
		}

		/// <summary>
		/// Returns the cached generator for the type, or builds one from the matching aib entry,
		/// subscribes the response and exception handlers and caches it. EnsureStarted runs outside
		/// the lock on every call. An id absent from both throws ArgumentException.
		/// </summary>
		private IPacketGenerator GetGenerator(string packetTypeId)
		{
			IPacketGenerator generator;
			lock (pendingLock)
			{
				if (!generators.TryGetValue(packetTypeId , out generator)) 
				{
					var info = aib.FirstOrDefault ( node => node.ID == packetTypeId ) ;

					if( info != null ) 
					{
						generator                   = info.CreateGenerator(info);
						generator.ThreadPrioritySetter = threadPrioritySetter;
						generator.OnPacketResponse  += OnPacketResponse;
						generator.ContextException        += OnContextException;
						generators.Add ( packetTypeId , generator ) ;
					}
				}
			}
			if (generator != null)
			{
				generator.EnsureStarted();
				return generator;
			}

			throw new ArgumentException(string.Format(StoreTree.ClearTextFile(43762), packetTypeId));
		}

		/// <summary>
		/// Creates and registers the test generator once, adding its info to the shared list so
		/// lookups by id find it.
		/// </summary>
		public MemoryDesigner BuildQueue()
		{
			IPacketGenerator testGenerator;
			lock (pendingLock)
			{
				// Unlike GetGenerator, this path does not assign ThreadPrioritySetter.
				if (!generators.TryGetValue(StoreTree.ClearTextFile(43845), out testGenerator))
				{

					var info = new PacketGenInfo
					{
						ID = StoreTree.ClearTextFile(43845),
						Name = StoreTree.ClearTextFile(43866),
						CreateGenerator = _ => new MemoryDesigner(),
						CreateSettings = _ => new Drive()
					};

					aib.Add(info);
					testGenerator = info.CreateGenerator(info);
					testGenerator.OnPacketResponse += OnPacketResponse;
					testGenerator.ContextException += OnContextException;
					generators.Add(StoreTree.ClearTextFile(43845), testGenerator);
				}
			}

			testGenerator.EnsureStarted();

			return ImageContext.ReduceMethod(testGenerator);
		}

		private void SendLoop()
		{
			Thread.CurrentThread.Name = StoreTree.ClearTextFile(43889);
			sendThreadStarted?.Invoke();
			PacketInformation desiredPacket = null;

			var overScheduled = false;
			var overScheduledWaiter = new ManualResetEventSlim();
			while (true)
			{
				if (cancellation.IsCancellationRequested)
				{
					return;
				}

				long now;
				bool pendingEmpty;

				lock (pendingLock)
				{
					now = MethodSet.ReduceMethod();

					// Nothing is taken from the queue until the interval set by the previous send
					// has elapsed.
					if (lastSendTicks + sendIntervalTicks <= now)
					{
						if (pendingPackets.Count != 0)
						{
							desiredPacket = pendingPackets[0];

							// When the head packet's generator is over scheduled, the packet stays
							// at the head and this pass sends nothing. A generator not made yet is
							// made, or its unknown id reported, by the send below.
							if (generators.TryGetValue(desiredPacket.PacketTypeID, out var headGenerator) && headGenerator.IsOverScheduled)
							{
								//
								// we're trying to send too fast for the packet generator, so yield to others briefly
								//
								if (!overScheduled)
								{
									overScheduled = true;
								}

								desiredPacket = null;
							}
							else
							{
								if ( overScheduled) 
								{
									overScheduled = false ;
								}

								// The packet is removed before sending, so a failed send drops it
								// rather than retrying it.
								pendingPackets.RemoveAt(0);
							}
						}

						// An empty queue wakes ScheduleLoop so the next schedule entry can fire.
						if (pendingPackets.Count == 0)
						{
							var ignore = scheduleSignal.Set();
						}
					}

					pendingEmpty = pendingPackets.Count == 0;
				}

				if (desiredPacket != null)
				{
					try
					{
						// A packet without generator settings is reported to the global handlers
						// and discarded.
						if ( desiredPacket.GeneratorSettings == null )
						{
							throw new Exception ( string.Format ( StoreTree.ClearTextFile ( 43946 ) , StoreTree.ClearTextFile ( 44069 ) ) ) ;
						}
						var generator = GetGenerator(desiredPacket.PacketTypeID);
						generator.EnsureStarted();
						var packets = BuilderLoader.ClearTextFile(1);
						packets[0] = desiredPacket;
						generator.SendPackets(packets);
						generator.PacketsSent++;
						// The pacing starts from the time read before the send. For example, a
						// TimeToSend of 2 ms (20000 ticks) blocks the next send until now + 20000.
						// A failed send leaves both fields unchanged.
						lastSendTicks = now;
						sendIntervalTicks = desiredPacket.TimeToSend.Ticks;
					}
					catch (Exception ex)
					{
						exceptionHandlers?.Invoke(ex);
					}
					desiredPacket = null;
				}

				// Ticks still left before the next send is allowed; zero or negative means a send
				// may go now.
				var sinceLast = lastSendTicks + sendIntervalTicks - now;

				if (overScheduled)
				{
					// Nothing in this class sets this waiter, so each Wait(1) acts as a 1 ms
					// sleep. Here it polls the over-scheduled head packet.
					var ignore = overScheduledWaiter.Wait(1);
				}
				else if (sinceLast > 0)
				{
					// For example, 25000 ticks gives a 2 ms wait on pendingSignal, so newly queued
					// packets wake the loop early, while 15000 ticks gives 1 ms and falls to the
					// sleep.
					var intSinceLast = (int) (sinceLast / TimeSpan.TicksPerMillisecond);
					if (intSinceLast <= 1)
					{
						var ignore = overScheduledWaiter.Wait( 1);
					}
					else
					{
						var ignore = pendingSignal.WaitOne(intSinceLast);
					}
				}
				else if (pendingEmpty)
				{
					// When nothing is left to wait for and the queue is empty, the loop blocks
					// until packets arrive or CleanFile signals.
					var ignore = pendingSignal.WaitOne();
				}
			}
		}

		/// <summary>
		/// Signals every wait handle so blocked loops wake and see the cancellation. Every
		/// generator is then stopped, and exceptions are swallowed so that one failing Stop does
		/// not skip the rest.
		/// </summary>
		public void CleanFile ( ) 
		{
			var ignore = responseSignal.Set ( ) ;
			cancellation.Cancel ( ) ;
			pendingSignal.Set ( ) ;
			var ign2 = scheduleSignal.Set ( ) ;

			lock (pendingLock)
			{
				foreach ( KeyValuePair<string , IPacketGenerator> generator in generators ) 
				{
					try 
					{
						generator.Value.Stop ( ) ;
					}
					catch 
					{
						;
					}
				}
			}
		}

		public void Dispose ( ) 
		{
			CleanFile ( ) ;
		}

		/// <summary>
		/// What a collector registers: where its responses and its generators' exceptions go.
		/// </summary>
		public class DockingPaneSettings
		{
			/// <summary>
			/// Invoked on the ResponseLoop thread for each response carrying this collector's id.
			/// </summary>
			public Action<PacketInformation> PacketResponseCallback { get; set; }

			/// <summary>
			/// Receives this collector's generator exceptions, after any single inner exception has
			/// been unwrapped.
			/// </summary>
			public Action<Exception> EngineContextExceptionCallback { get; set; }
		}
	}
} 
