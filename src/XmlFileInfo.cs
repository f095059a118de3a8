/*
 * Wraps one SqliteCommand on a caller's connection and optional transaction; subclasses supply its
 * SQL through PublishIcon and its parameters in ResolvePlugin, both called from the base
 * constructor, then callers execute it and dispose it.
 */
using System;
using System.Data;

using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    public abstract class XmlFileInfo : IDisposable
    {
        protected SqliteCommand aft;
        protected bool afu = false;
        protected SqliteConnection afv;
        protected SqliteTransaction afw;
        protected abstract string PublishIcon { get; }

        protected abstract void ResolvePlugin();

        /// <summary>
        /// Those two overrides run before any derived constructor body, so they see only derived
        /// field initializers.
        /// </summary>
        public XmlFileInfo(SqliteConnection connection, SqliteTransaction transaction)
        {
            afv = connection;
            afw = transaction;

            aft = afv.CreateCommand();
            if (afw != null)
            {
                aft.Transaction = afw;
            }
            aft.CommandText = PublishIcon;
            ResolvePlugin();
        }

        /// <summary>
        /// Returns the added typed parameter so callers can set its Value before executing.
        /// </summary>
        protected SqliteParameter DeleteAspect(string name, DbType type)
        {
            var param = aft.CreateParameter();
            param.DbType = type;
            param.ParameterName = name;
            aft.Parameters.Add(param);
            return param;
        }

        public int TestDialog()
        {
            return aft.ExecuteNonQuery();
        }

        public SqliteDataReader FreeView()
        {
            return aft.ExecuteReader();
        }

        public object RegisterServer()
        {
            return aft.ExecuteScalar();
        }

        public void Dispose()
        {
            // Repeated calls, including the finalizer's, return here without disposing twice.
            if (afu)
            {
                return;
            }

            afu = true;

            aft?.Dispose();
            aft = FileSite.nameID;

            GC.SuppressFinalize(this);
        }

        ~XmlFileInfo()
        {
            Dispose();
        }
    }
}
