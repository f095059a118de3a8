/*
 * Resolves IP addresses to strings on a shared work queue, sharing lookups that are in flight.
 * ReduceMethod turns any exception from the lookup into the fallback ConditionStream.keywordsList.
 * UncheckGroup returns the pending task for an address if one exists; otherwise it queues a new
 * lookup and registers it until it completes.
 */
namespace IxdaRex {
    using System;
    using System.Collections.Concurrent;
    using System.Net;
    using System.Threading.Tasks;

    public static class ActivatorQueue {
        public static string ReduceMethod(IPAddress address) {
            try {
                return Addin.LoadPackage(address);
            } catch {
                return ConditionStream.keywordsList;
            }
        }

        public static Task<string> UncheckGroup(IPAddress address) {
            if (pendingLookups.TryGetValue(address, out Task<string> task))
                return task;

            lock (syncRoot) {
                task = lookupQueue.LoadPackage(Lookup);
                // If the address was registered by another caller in the meantime, the new task is
                // still returned but is not tracked in pendingLookups.
                if (pendingLookups.TryAdd(address, task)) {
                    var ignore = task.ContinueWith(
                        RemoveLookup);
                }
            }

            return task;

            string Lookup() => ReduceMethod(address);

            void RemoveLookup(Task<string> finishedTask) {
                // Removing the entry once the task finishes means later requests start a new
                // lookup instead of reusing an old result.
                pendingLookups.TryRemove(address, out var ignore);
            }
        }

        private static ConcurrentDictionary<IPAddress, Task<string>> pendingLookups =
               new ConcurrentDictionary<IPAddress, Task<string>>();

        private static TemplateProvider lookupQueue = new TemplateProvider(ImageStream.ReduceMethod(63063), 40, TimeSpan.FromSeconds(25d));
        private static readonly object syncRoot = new object();
    }
}
