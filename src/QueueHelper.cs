/*
 * Abstract DialogOptions subclass: IncreaseActivity checks the count returned by LoadPackage
 * before returning PartitionContext.ReduceMethod(afx).
 */
using Microsoft.Data.Sqlite;
using System;
namespace IxdaRex {
    public abstract class QueueHelper : DialogOptions {

        public QueueHelper(SqliteConnection connection) : base(connection) {
        }


        public int IncreaseActivity() {
            int num = LoadPackage();
            // A count of 0 or below throws, with the type name and the count formatted into the
            // message; a count of 1 or more continues.
            if (num < 1)
                throw new Exception(string.Format(ImageStream.ReduceMethod(21825), GetType().Name, num));

            return PartitionContext.ReduceMethod(afx);
        }
    }
}
