/*
 * Pairs a byte array with a list of callbacks. ReduceMethod runs every callback even when some
 * throw, then rethrows a single failure unchanged or wraps several in one AggregateException, in
 * callback order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace IxdaRex
{
    public class XmlFileDesigner
    {
        private readonly byte[] zipData;
        private readonly List<Action> callbacks = new List<Action>();

        public XmlFileDesigner(byte[] zipData, IEnumerable<Action> actions)
        {
            this.zipData = zipData;
            // Copies the actions into its own list; a null sequence throws here.
            callbacks.AddRange(actions);
        }

        public byte[] ZipData
        {
            get { return zipData; }
        }

        public void ReduceMethod()
        {
            var errors = new List<Exception>();
            foreach (var cb in callbacks)
            {
                try
                {
                    cb.Invoke();
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }
            }

            if (errors.Count == 1)
                throw errors.First();
            if (errors.Any())
                throw new AggregateException(errors);
        }
    }
}
