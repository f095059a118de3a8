using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    /// <summary>
    /// One prepared statement on a connection: the derived class gives its SQL (ReduceMethod) and
    /// adds its parameters (UncheckGroup); the command joins the connection's open transaction.
    /// </summary>
    public abstract class DialogOptions : IDisposable
    {
        protected SqliteConnection afx;
        protected SqliteCommand command;
        private bool disposed;

        protected abstract string ReduceMethod { get; }

        protected virtual void UncheckGroup()
        {
        }

        public DialogOptions(SqliteConnection connection)
        {
            afx = connection;
            command = afx.CreateCommand();
            command.CommandText = ReduceMethod;
            UncheckGroup();
        }

        protected SqliteParameter UpdateMemory(string name, DbType type)
        {
            var param = command.CreateParameter();
            param.DbType = type;
            param.ParameterName = name;
            command.Parameters.Add(param);
            return param;
        }

        /// <summary>Runs the statement and returns the number of rows it changed.</summary>
        public int LoadPackage()
        {
            return command.ExecuteNonQuery();
        }

        public SqliteDataReader ClearOutline()
        {
            return command.ExecuteReader();
        }

        public object ClearTemplate()
        {
            return command.ExecuteScalar();
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            command?.Dispose();
            command = null;
        }
    }
}
