/*
 * Views an object as a SqliteException, giving null instead of throwing when it is null or another
 * exception type.
 */
using System.CodeDom;
using Microsoft.Data.Sqlite;
using Seldevel.Alerts;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class IconTreeDeviceStream
    {
        internal static SqliteException ReduceMethod (object keywordsList)
        {
            return keywordsList as SqliteException;
        }
    }
}
