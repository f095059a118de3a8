using System;
using System.Collections.Generic;

namespace IxdaRex.WPF.LegacyMigrations
{
    /// <summary>
    /// The exceptions a migration caught, as one exception for the ticket that reports it.
    /// </summary>
    public class MigrationException : AggregateException
    {
        public MigrationException()
        {
        }

        public MigrationException(IEnumerable<Exception> innerExceptions) : base(innerExceptions)
        {
        }
    }
}
