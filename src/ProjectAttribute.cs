/*
 * Takes a snapshot of every managed thread in the current process by attaching ClrMD passively to
 * the process's own id, and stores it on an exception bundle. ReduceMethod calls UncheckGroup. If
 * that call throws, ReduceMethod stores one entry holding the exception text instead. UncheckGroup
 * builds a key for each thread from its managed id, the flags that are set, a nonzero lock count
 * and any blocking objects. It maps each key to that thread's formatted frames, which come from
 * ClearOutline, with ClearTemplate supplying the IL offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Dynamic;

using Newtonsoft.Json;

using Microsoft.Diagnostics.Runtime;
namespace IxdaRex
{
    public static class ProjectAttribute
    {

        /// <summary>
        /// Extension that sets ThreadStackTraces and returns the same bundle so calls can be
        /// chained; a snapshot failure is recorded in the bundle rather than thrown to the caller.
        /// </summary>
        public static Seldevel.ExceptionManagement.ExceptionBundle ReduceMethod(this Seldevel.ExceptionManagement.ExceptionBundle bundle)
        {
            try
            {
                bundle.ThreadStackTraces = UncheckGroup();
            }
            catch (Exception ex)
            {
                // Any failure (attach timeout, no CLR found, duplicate key) replaces the whole
                // result with a single entry under a fixed key holding the full exception text.
                Dictionary<string, string[]> stackTracesText = new Dictionary<string, string[]>();

                stackTracesText.Add("comment_0_方", new string[] { ex.ToString()});

                bundle.ThreadStackTraces = stackTracesText;
            }
            return bundle;
        }


        /// <summary>
        /// 获取运行时线程堆栈信息
        /// </summary>
        /// <returns>键值对，键是线程信息，值是线程调用栈</returns>
        public static Dictionary<string, string[]> UncheckGroup()
        {
            Dictionary<string, string[]> stackTracesText = new Dictionary<string, string[]>();

            // Attaches with a 5000 ms timeout in passive mode, which reads state without
            // suspending the process; disposing the target detaches.
            using (DataTarget dataTarget = DataTarget.AttachToProcess(System.Diagnostics.Process.GetCurrentProcess().Id, 5000, AttachFlag.Passive))
            {
                // First() throws when no CLR runtime is found, and ReduceMethod's catch handles
                // that.
                ClrInfo clrInfo = dataTarget.ClrVersions.First();
                ClrRuntime runtime = clrInfo.CreateRuntime();

                // Ordering by managed id keeps the entry order stable across snapshots.
                foreach (ClrThread thread in runtime.Threads.OrderBy(c => c.ManagedThreadId))
                {
                    List<string> _stackTraces = new List<string>() { $"comment_0_{thread.ManagedThreadId}" };

                    // UpdateMemory returns a property's name only when it is true, so only set
                    // flags reach the key; a live background thread-pool worker adds IsAlive,
                    // IsBackground and IsThreadpoolWorker.
                    _stackTraces.AddRange(new Expression<Func<ClrThread, bool>>[] {
                        q => q.IsAborted,
                        q => q.IsAbortRequested,
                        q => q.IsAlive,
                        q => q.IsBackground,
                        q => q.IsCoInitialized,
                        q => q.IsDebuggerHelper,
                        q => q.IsDebugSuspended,
                        q => q.IsFinalizer,
                        q => q.IsGC,
                        q => q.IsGCSuspendPending,
                        q => q.IsMTA,
                        q => q.IsShutdownHelper,
                        q => q.IsSTA,
                        q => q.IsSuspendingEE,
                        q => q.IsThreadpoolCompletionPort,
                        q => q.IsThreadpoolGate,
                        q => q.IsThreadpoolTimer,
                        q => q.IsThreadpoolWait,
                        q => q.IsThreadpoolWorker,
                        q => q.IsUnstarted,
                        q => q.IsUserSuspended,
                    }.Select(c => thread.UpdateMemory(c)).Where(c => !string.IsNullOrEmpty(c)));

                    // Adds "LockCount: n" only when the count is nonzero.
                    _stackTraces.AddRange(new Expression<Func<ClrThread, object>>[] {
                        q => q.LockCount,
                    }.Select(c => thread.LoadPackage(c)).Where(c => !string.IsNullOrEmpty(c)).ToArray());

                    // Errors while reading blocking objects are swallowed, so one thread's failure
                    // does not discard the whole snapshot.
                    try
                    {
                        if (thread.BlockingObjects?.Count > 0)
                        {
                            // Each object gives its reason, recursion count and comma-separated
                            // waiter ids, and objects are separated by semicolons.
                            _stackTraces.Add($"Blo_backup: {string.Join(";", thread.BlockingObjects.Select(c => $"{c.Reason.ToString()}, RecursionCount: {c.RecursionCount}, Waiters: {string.Join(",", c.Waiters.Select(cc => cc.ManagedThreadId.ToString()))}"))}");
                        }
                    }
                    catch
                    {
                    }

                    string key = string.Join("_backup|md_", _stackTraces);
                    // Dictionary.Add throws on a duplicate key, which sends the whole snapshot to
                    // ReduceMethod's fallback.
                    stackTracesText.Add(key, thread.StackTrace.Select(c => c.ClearOutline()).ToArray());
                }

            }
            return stackTracesText;
        }

        private static string UpdateMemory(this ClrThread thread, Expression<Func<ClrThread, bool>> flag)
        {
            try
            {
                // Compiles the expression on every call; a body that is not a direct member access
                // makes the cast below throw, which yields an empty string.
                if (!flag.Compile().Invoke(thread))
                {
                    return string.Empty;
                }
                return ((MemberExpression)flag.Body).Member.Name;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string LoadPackage(this ClrThread thread, Expression<Func<ClrThread, object>> field)
        {
            try
            {
                string fieldValue = field.Compile().Invoke(thread)?.ToString() ?? string.Empty;
                // Null, empty and "0" are dropped, so zero counters do not clutter the key.
                if (string.IsNullOrEmpty(fieldValue) || fieldValue.Equals("0"))
                {
                    return string.Empty;
                }

                if (field.Body as MemberExpression != null)
                {
                    string fieldName = ((MemberExpression)field.Body).Member.Name;
                    return string.Format("{0}: {1}", fieldName, fieldValue);
                }
                else
                {
                    // A value-type member such as an int is boxed to object through a Convert
                    // node, so the member access is the operand of a UnaryExpression.
                    string fieldName = ((MemberExpression)((UnaryExpression)field.Body).Operand).Member.Name;
                    return string.Format("{0}: {1}", fieldName, fieldValue);
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取栈帧的描述信息。
        /// </summary>
        private static string ClearOutline(this ClrStackFrame frame)
        {
            // If building the full description throws, it falls back to DisplayString alone, and
            // then to an empty string.
            try
            {
                return $"{frame.DisplayString} | ILOffset:{frame.ClearTemplate()} | ModuleName:{frame.ModuleName} | Signature:{frame.Method?.Name ?? ""}";
            }
            catch
            {
                try
                {
                    return frame.DisplayString;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 获取IL代码偏移值。
        /// </summary>
        private static int ClearTemplate(this ClrStackFrame frame)
        {
            // Walks the IL-to-native map in ascending address order. It returns the IL offset of
            // the entry containing the pointer, or the offset of the last entry before a gap. It
            // returns -1 with no map or when the pointer precedes every entry. With entries
            // 0x100-0x10F→0 and 0x120-0x12F→5, pointer 0x118 sets ilOffset to 0 on the first entry
            // and returns 0 at the second.
            ulong instructionPointer = frame.InstructionPointer;

            int ilOffset = -1;
            if (frame.Method?.ILOffsetMap != null)
            {
                ILToNativeMap[] offsetMap = frame.Method.ILOffsetMap;
                for (int index = 0; index < offsetMap.Length; index++)
                {
                    ILToNativeMap entry = offsetMap[index];
                    if (entry.StartAddress > instructionPointer)
                    {
                        return ilOffset;
                    }
                    if (instructionPointer <= entry.EndAddress)
                    {
                        return entry.ILOffset;
                    }
                    ilOffset = entry.ILOffset;
                }
            }
            return ilOffset;
        }
    }
}
