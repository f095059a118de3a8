/*
 * A list guarded by a spin lock that Interlocked.CompareExchange sets on _lockFlag. It offers
 * count, add, find-first and remove-first operations. Each operation spins until it switches the
 * flag from 0 to 1, works on the list, then sets the flag back to 0. The find and remove methods
 * release the flag in finally, so a predicate that throws still frees the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxdaRex
{
    public class ViewResolver<T>
    {
        private List<T> _backList;
        private int _lockFlag;
        private long _roughCount;

        public ViewResolver()
        {
            _backList = new List<T>();
            Thread.MemoryBarrier();
        }

        public long ClearTextFile
        {
            get { return _roughCount; }
        }

        public int CopyPciture()
        {
            int num;
            // Busy-waits with no back-off, and the lock is not reentrant: a caller already inside
            // this instance, such as a predicate, would spin forever.
            do num = Interlocked.CompareExchange(ref _lockFlag, 1, 0); while (num == 1);
            var count = _backList.Count;
            var num2 = Interlocked.Exchange(ref _lockFlag, 0);
            Thread.MemoryBarrier();
            return count;
        }

        public void PrintBitmap(T item)
        {
            int num;
            do num = Interlocked.CompareExchange(ref _lockFlag, 1, 0); while (num == 1);
            _backList.Add(item);
            var num2 = Interlocked.Exchange(ref _lockFlag, 0);
            Thread.MemoryBarrier();
        }

        public bool IncreaseTextFile(Func<T, bool> predicate, out T result)
        {
            int num;
            do num = Interlocked.CompareExchange(ref _lockFlag, 1, 0); while (num == 1);
            // result stays default(T) when nothing matches, so check the return value rather than
            // result.
            result = default(T);
            var flag = false;

            try
            {
                for (var i = 0; i < _backList.Count; i++)
                {
                    // The scan runs in insertion order, so the earliest-added match wins.
                    if (!predicate(_backList[i])) continue;

                    result = _backList[i];
                    flag = true;
                    break;
                }
            }
            finally
            {
                var num2 = Interlocked.Exchange(ref _lockFlag, 0);
                Thread.MemoryBarrier();
            }

            return flag;
        }

        public bool ClearBookmark(Func<T, bool> predicate, out T result)
        {
            int num;
            do num = Interlocked.CompareExchange(ref _lockFlag, 1, 0); while (num == 1);
            result = default(T);
            var flag = false;

            try
            {
                for (var i = 0; i < _backList.Count; i++)
                {
                    if (!predicate(_backList[i])) continue;

                    result = _backList[i];
                    // Only the first match is removed; later equal items remain in the list.
                    _backList.RemoveAt(i);
                    flag = true;
                    break;
                }
            }
            finally
            {
                var num2 = Interlocked.Exchange(ref _lockFlag, 0);
                Thread.MemoryBarrier();
            }

            return flag;
        }
    }
}
