/*
 * Caches sample lists for one session, one entry per host ID, and answers time-window queries from
 * that cache. On a miss, or when the stored range fails its checks, points are loaded through the
 * DomainLayout given at construction and stored with the start and end they were loaded for.
 * Results are then filtered to the requested window. XmlFileScope reaches the cache through
 * UpdateMemory when its invalidation event names this session.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace IxdaRex {
    public class BuilderLayout : WindowManager {
        private const int CacheExpiryMinutes = 6;
        private readonly int sessionDbID;
        private readonly ViewToken<int, ContextSerializer> sampleCache;
        private readonly DomainLayout sampleProvider;

        public BuilderLayout(int sessionDbID, DomainLayout sampleProvider) {
            this.sessionDbID = sessionDbID;
            sampleCache = new ViewToken<int, ContextSerializer>(TimeSpan.FromMinutes(CacheExpiryMinutes));
            ResourceService.UncheckGroup.UpdateMemory(sampleCache);
            this.sampleProvider = sampleProvider;
        }

        /// <summary>
        /// Exposes the session ID so that invalidation handlers can tell whether an event is meant
        /// for this instance.
        /// </summary>
        public int ReduceMethod {
            get { return sessionDbID; }
        }

        /// <summary>
        /// Forwards to the cache. XmlFileScope's SessionInvalidated handler calls this only when
        /// the event's ID equals ReduceMethod.
        /// </summary>
        public void UpdateMemory() {
            sampleCache.UpdateMemory();
        }

        public List<QueueInvoker> UncheckGroup(int hostDbID, DateTime start, DateTime end) {
            // The first lambda loads the range when the host has no entry. The second lambda gets
            // the existing entry and replaces it with a fresh load when either helper check on its
            // stored Start against start, or its stored End against end, holds; otherwise it keeps
            // the entry.
            ContextSerializer cache = sampleCache.UncheckGroup(hostDbID,
                key => new ContextSerializer {
                    DataPoints = sampleProvider.ReduceMethod(sessionDbID, hostDbID, start, end),
                    Start = start,
                    End = end
                },
                (key, existing) => PcitureContext.ReduceMethod(existing.Start, start) || DiskSerializer.ReduceMethod(existing.End, end)
                    ? new ContextSerializer {
                        DataPoints = sampleProvider.ReduceMethod(sessionDbID, hostDbID, start, end),
                        Start = start,
                        End = end
                    }
                    : existing);
            // A kept entry may span a different range than this call, so its points are filtered
            // against this call's start and end.
            List<QueueInvoker> samples = new List<QueueInvoker>(cache.DataPoints.Count);
            foreach(QueueInvoker sample in cache.DataPoints) {
                if(BuilderSite.ReduceMethod(sample.Timestamp, start) && DialogEventArgs.ReduceMethod(sample.Timestamp, end)) {
                    samples.Add(sample);
                }
            }
            return samples;
        }

        /// <summary>
        /// Cache entry holding the loaded points together with the start and end they were loaded
        /// for, which the update lambda checks on later requests.
        /// </summary>
        private class ContextSerializer {
            private List<QueueInvoker> dataPoints;
            private DateTime start;
            private DateTime end;

            public List<QueueInvoker> DataPoints {
                get { return dataPoints; }
                set { dataPoints = value; }
            }

            public DateTime Start {
                get { return start; }
                set { start = value; }
            }

            public DateTime End {
                get { return end; }
                set { end = value; }
            }
        }
    }
}
