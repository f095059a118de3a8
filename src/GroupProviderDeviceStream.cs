/*
 * Casts an object to a SqliteException; any other exception or object raises InvalidCastException,
 * while null passes through.
 */
using System.Xml.Serialization;
using Microsoft.Data.Sqlite;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class GroupProviderDeviceStream
    {
        internal static SqliteException ReduceMethod (object keywordsList)
        {
            return (SqliteException)keywordsList;
        }
    }
}
