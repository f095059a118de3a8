/*
 * Keeps a list guarded by a busy-wait lock built on Interlocked, supporting count, append,
 * find-first and take-first. Every operation spins until it swaps lockFlag from 0 to 1, works on
 * the list, then writes 0 back to release it.
 */
using System.Collections.Generic;
using System.Threading;

namespace IxdaRex {

    public class ImageProvider<T>
    {
        private List<T> items;
        /// <summary>
        /// 0 means free and 1 means held. The lock is not reentrant, so a predicate that calls back
        /// into this instance spins forever.
        /// </summary>
        private int lockFlag;
        private long counter;

        public ImageProvider()
        {
            this.items = new List<T>();
            Thread.MemoryBarrier();
        }

        public long DetachControl { get { return counter; } }

        public int OrderSymbol()
        {
            while (Interlocked.CompareExchange(ref lockFlag, 1, 0) == 1)
            {
            }
            int count = items.Count;
            Interlocked.Exchange(ref lockFlag, 0);
            Thread.MemoryBarrier();
            return count;
        }

        public void DisposeResource(T item)
        {
            while (Interlocked.CompareExchange(ref lockFlag, 1, 0) == 1)
            {
            }

            this.items.Add(item);
            Interlocked.Exchange(ref lockFlag, 0);
            Thread.MemoryBarrier();
        }

        /// <summary>
        /// Returns the first item the predicate accepts, scanning in insertion order; on an empty
        /// list or no match it returns false with result set to default(T). The release sits in
        /// finally so that a throwing predicate still frees the lock.
        /// </summary>
        public bool JoinEmulator(System.Func<T, bool> predicate, out T result)
        {
            while (Interlocked.CompareExchange(ref lockFlag, 1, 0) == 1)
            {
            }
            T matching = default(T);
            bool found = false;

            try
            {
                for (int i = 0; i < this.items.Count; i++)
                {
                    if (predicate(this.items[i]))
                    {
                        matching = this.items[i];
                        found = true;
                        break;
                    }
                }
            }
            finally
            {
                Interlocked.Exchange(ref lockFlag, 0);
                Thread.MemoryBarrier();
            }

            result = matching;
            return found;
        }

        /// <summary>
        /// Same scan, but it also removes the matched item while the lock is held, so two threads
        /// never both take the same one.
        /// </summary>
        public bool ReducePage(System.Func<T, bool> predicate, out T result)
        {
            while (Interlocked.CompareExchange(ref lockFlag, 1, 0) == 1)
            {
            }
            T matching = default(T);
            bool found = false;

            try
            {
                for (int i = 0; i < this.items.Count; i++)
                {
                    if (predicate(this.items[i]))
                    {
                        matching = this.items[i];
                        this.items.RemoveAt(i);
                        found = true;
                        break;
                    }
                }
            }
            finally
            {
                Interlocked.Exchange(ref lockFlag, 0);
                Thread.MemoryBarrier();
            }

            result = matching;
            return found;
        }
    }
}
