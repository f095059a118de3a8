/*
 * Attaches passively to the current process with ClrMD, walks its managed threads in order of
 * managed thread id, and builds a dictionary from a descriptive key per thread to that thread's
 * formatted stack frames. Each key joins a header carrying the thread id, the names of flag
 * properties that are true, the lock count and a blocking-object summary. The helpers catch their
 * own exceptions, so one failing property or frame costs only that piece of text, not the whole
 * snapshot.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using Seldevel.ExceptionManagement;

using Microsoft.Diagnostics.Runtime;

namespace IxdaRex {

    using ClrManager = Microsoft.Diagnostics.Runtime.DataTarget;

    public static class FunctionInvoker {
    
        /// <summary>
        /// Overwrites ThreadStackTraces; if capture throws, the bundle instead gets a single entry
        /// whose key comes from ConfigSet and whose only value is the exception text, so a bundle
        /// is returned either way.
        /// </summary>
        public static ExceptionBundle PublishIcon(this ExceptionBundle ex) {
            try {
                ex.ThreadStackTraces = ResolvePlugin();
            }
            catch (Exception e) {
                ex.ThreadStackTraces = new Dictionary<string, string[]> {{ ConfigSet.PublishIcon(92601), new[] { e.ToString() } }};
            }
            return ex;
        }
        
        public static Dictionary<string, string[]> ResolvePlugin() {
            var dict = new Dictionary<string, string[]>();
            // Passive attach with a 5000 ms timeout; only the first CLR version found is turned
            // into a runtime below.
            using (var clrManager = ClrManager.AttachToProcess( System.Diagnostics.Process.GetCurrentProcess().Id, 5000, AttachFlag.Passive )) {
                var clrRuntime = clrManager.ClrVersions.First().CreateRuntime();
                var threads = clrRuntime.Threads.OrderBy(t => t.ManagedThreadId);
                foreach ( var thread in threads ) {
                    var blockingObjList = new List<string>{ AspectHelper.PublishIcon( ConfigSet.PublishIcon(92664), thread.ManagedThreadId ) };
            
                    // Each lambda is compiled and run against the thread; a true flag contributes
                    // its property name, while false or failing ones yield DeploymentEditor.nameID
                    // and are kept only if that is not null or empty.
                    blockingObjList.AddRange(new Expression<Func<ClrThread, bool>>[] {
                        t => t.IsAborted,
                        t => t.IsAbortRequested,
                        t => t.IsAlive,
                        t => t.IsBackground,
                        t => t.IsCoInitialized,
                        t => t.IsDebuggerHelper,
                        t => t.IsDebugSuspended,
                        t => t.IsFinalizer,
                        t => t.IsGC,
                        t => t.IsGCSuspendPending,
                        t => t.IsMTA,
                        t => t.IsShutdownHelper,
                        t => t.IsSTA,
                        t => t.IsSuspendingEE,
                        t => t.IsThreadpoolCompletionPort,
                        t => t.IsThreadpoolGate,
                        t => t.IsThreadpoolTimer,
                        t => t.IsThreadpoolWait,
                        t => t.IsThreadpoolWorker,
                        t => t.IsUnstarted,
                        t => t.IsUserSuspended,
                    }.Select(exp => thread.GetFlagName(exp)).Where( s => !string.IsNullOrEmpty( s ) ) );
            
                    // LockCount is kept only when GetValueText returns a non-empty string.
                    blockingObjList.AddRange(new Expression<Func<ClrThread, object>>[] {
                        t => t.LockCount
                    }.Select(exp => thread.GetValueText(exp)).Where( s => !string.IsNullOrEmpty( s ) ).ToArray());
            
            
                    // Reading BlockingObjects may throw; the empty catch lets the thread still get
                    // a key, just without this part. Each object renders as its reason, recursion
                    // count and the ids of its waiting threads.
                    try {
                        if ((thread.BlockingObjects?.Count ?? 0) > 0)
                            blockingObjList.Add(DeviceEventArgs.PublishIcon(ConfigSet.PublishIcon(92690), string.Join(ConfigSet.PublishIcon(10685), thread.BlockingObjects.Select(obj => {
                                object[] b = {
                                    obj.Reason.ToString(), ConfigSet.PublishIcon(164734), obj.RecursionCount, ConfigSet.PublishIcon(164743), string.Join(ConfigSet.PublishIcon(3219), obj.Waiters.Select(waiter => waiter.ManagedThreadId.ToString())),
                                };
                                return string.Concat(b);
                            }))));
                    } catch {
                    }
            
                    var key = string.Join(ConfigSet.PublishIcon(3309), blockingObjList);
                    // Add throws if two threads produce the same key, which ends the walk and
                    // sends PublishIcon to its fallback entry.
                    dict.Add(key, thread.StackTrace.Select( frame => frame.FormatFrame() ).ToArray());
                }
            }
            return dict;
        }
        
        /// <summary>
        /// The cast requires the lambda body to be a plain member access; a failed cast or a
        /// throwing getter gives DeploymentEditor.nameID.
        /// </summary>
        private static string GetFlagName( this ClrThread thread, Expression<Func<ClrThread, bool>> exp ) {
            try {
                return exp.Compile().Invoke( thread ) ? ((MemberExpression)exp.Body).Member.Name : DeploymentEditor.nameID;
            }
            catch {
                return DeploymentEditor.nameID;
            }
        }
        
        private static string GetValueText( this ClrThread thread, Expression<Func<ClrThread, object>> exp ) {
            try {
                var val = exp.Compile().Invoke(thread)?.ToString() ?? DeploymentEditor.nameID;
                if (string.IsNullOrEmpty(val) || ImageAttribute.PublishIcon(val, ConfigSet.PublishIcon(13152))) return DeploymentEditor.nameID; // something added to a list that has no value, no point in listing the name
                // A value-type member such as int LockCount is boxed to object, so its body is a
                // Convert UnaryExpression; the second branch unwraps its Operand to reach the
                // member name.
                return exp.Body is MemberExpression 
                    ? string.Format(ConfigSet.PublishIcon(61836), ((MemberExpression) exp.Body).Member.Name, val)
                    : string.Format(ConfigSet.PublishIcon(61836), ((MemberExpression) ((UnaryExpression) exp.Body).Operand).Member.Name, val);
            }
            catch {
                return DeploymentEditor.nameID;
            }
        }
        
        
        /// <summary>
        /// Falls back to DisplayString alone, then to string.Empty, so a frame always produces some
        /// string.
        /// </summary>
        private static string FormatFrame( this ClrStackFrame x ) {
            try {
                return string.Format(ConfigSet.PublishIcon(92711), x.DisplayString, GetILOffset(x), x.ModuleName, x.Method?.Name ?? ConfigSet.PublishIcon(13152));
            }
            catch {
                try {
                    return x.DisplayString;
                }
                catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Scans ILOffsetMap in order, returning the offset of the interval containing the
        /// instruction pointer, the previous interval's offset if the pointer lies in a gap, or -1
        /// with no map or before the first interval. Example: intervals 0x100–0x10F→0 and
        /// 0x110–0x11F→4 with ip 0x115: the first interval ends below ip so lastoffset becomes 0,
        /// the second contains ip, giving 4.
        /// </summary>
        private static int GetILOffset( ClrStackFrame x ) {
            // ReSharper restore InconsistentNaming
            var ip = x.InstructionPointer;

            var lastoffset = -1;
            if ( x.Method?.ILOffsetMap != null ) {
                var intervalArr = x.Method.ILOffsetMap;
                // ReSharper disable once InconsistentNaming
                var ipMapLen = intervalArr.Length;
                for (var i = 0; i < ipMapLen; i++) {
                    var interval = intervalArr[i];
                    if ( interval.StartAddress > ip )
                        return lastoffset;
                    if ( ip <= interval.EndAddress )
                        return interval.ILOffset;

                    lastoffset = interval.ILOffset;
                }
            }

            return lastoffset;
        }
    }
}
