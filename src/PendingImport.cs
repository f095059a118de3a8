/*
 * Pairs an import operation with a lazily created task that produces a ClientDictionary. The work
 * starts only when ImportTask.Value is first read, and every later read shares that same task.
 */
using System;
using System.Threading.Tasks;

namespace IxdaRex
{
    public class PendingImport
    {
        private DriveTree importOperation;
        private Lazy<Task<ClientDictionary>> importTask;
        public DriveTree ImportOperation
        {
            get
            {
                return importOperation;
            }

            set
            {
                importOperation = value;
            }
        }

        public Lazy<Task<ClientDictionary>> ImportTask
        {
            get
            {
                return importTask;
            }

            set
            {
                importTask = value;
            }
        }
    }
}
