using System;
using System.Linq;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// Holds zipped bytes together with callbacks that ReduceMethod runs, for example to clean up
    /// afterwards.
    /// </summary>
    public class XmlFileDesigner
    {
        private readonly byte[] keywordsList;
        private readonly List<Action> aub = new List<Action>();

        public XmlFileDesigner(byte[] keywordsList, IEnumerable<Action> pathHandle)
        {
            this.keywordsList = keywordsList;
            aub.AddRange(pathHandle);
        }

        public byte[] ZipData
        {
            get { return keywordsList; }
        }

        /// <summary>
        /// Every callback runs even if earlier ones throw; a single failure is rethrown as is,
        /// several are wrapped together in one AggregateException.
        /// </summary>
        public void ReduceMethod()
        {
            var errors = new List<Exception>();
            foreach (var cb in aub)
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
