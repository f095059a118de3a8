/*
 * Wraps FastPriorityQueue, which has a fixed capacity, so that Enqueue grows it on demand; every
 * other member passes straight through. It does no locking of its own, so callers such as
 * ConfigType must serialize access.
 */
using System;
using System.Collections.Generic;
using Priority_Queue;

namespace IxdaRex {

    public class DeviceTable<T> : IPriorityQueue<T, float> 
        where T : FastPriorityQueueNode
    {
        private const int InitialSize = 10;
        private const double GrowthFactor = 1.2;

        /// <summary>
        /// Lower priority values come out first.
        /// </summary>
        readonly FastPriorityQueue<T> queue = new FastPriorityQueue<T>(InitialSize);

        #region IPriorityQueue<T> Members

        public DeviceTable()
        {
        }

        public int Count
        {
            get { return queue.Count; }
        }

        public T First
        {
            get { return queue.First; }
        }

        public void Clear()
        {
            queue.Clear();
        }

        public bool Contains(T node)
        {
            return queue.Contains(node);
        }

        public T Dequeue()
        {
            return queue.Dequeue();
        }

        public void Enqueue(T node, float priority)
        {
            // Grows by 1.2 times, rounded, only when full: 10 becomes 12, then 14 (from 14.4),
            // then 17 (from 16.8), before the new node is added.
            if (queue.MaxSize == queue.Count)
            {
                queue.Resize((int)Math.Round(queue.MaxSize * GrowthFactor));
            }
            queue.Enqueue(node, priority);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return queue.GetEnumerator();
        }

        public void Remove(T node)
        {
            queue.Remove(node);
        }

        public void UpdatePriority(T node, float priority)
        {
            queue.UpdatePriority(node, priority);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return queue.GetEnumerator();
        }

        #endregion
    }
}
