using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    /// <summary>
    /// This class includes a database function component for the basic database table.
    /// </summary>
    internal class DatabaseTable : XmlFileInfo
    {
        // Internal Database Variable
        private SqliteParameter nameID;
        // Internal Database Variable
        private SqliteParameter fontHandle;
        // Internal Database Variable
        private SqliteParameter currentContainer;
        // Internal Database Variable
        private SqliteParameter childNames;

        /// <summary>
        /// Constructor
        /// </summary>
        public DatabaseTable(SqliteConnection nameID, SqliteTransaction fontHandle = null)
            : base(nameID, fontHandle)
        {

        }

        /// <summary>
        /// This is the database ID row in the DatabaseTable
        /// </summary>
        public SqliteParameter IDParam
        {
            // IDParam is backed by nameID and bound as Int32 in ResolvePlugin.
            get { return nameID; }
            set { nameID = value; }
        }

        /// <summary>
        /// The serialized database content from this database entry
        /// </summary>
        public SqliteParameter ContentsParam
        {
            // ContentsParam is backed by fontHandle and carries the serialized record as a String.
            get { return fontHandle; }
            set { fontHandle = value; }
        }

        /// <summary>
        /// This will be incremented when an update to a record occurs so the sync system can be accurate
        /// </summary>
        public SqliteParameter UpdateNumberParam
        {
            // UpdateNumberParam is backed by currentContainer; it is Int64 so the count has a wide
            // range.
            get { return currentContainer; }
            set { currentContainer = value; }
        }

        /// <summary>
        /// 1 = true
        /// 0 = false (deleted)
        /// </summary>
        public SqliteParameter DeletedParam
        {
            // DeletedParam is backed by childNames and stored as Int32, holding the 1 or 0 flag.
            get { return childNames; }
            set { childNames = value; }
        }

        protected override string PublishIcon
        {
            get { return ConfigSet.PublishIcon(24650); }
        }

        /// <summary>
        /// Used to define column names and types.  Db entries are built/found at this time.
        /// </summary>
        protected override void ResolvePlugin()
        {
            // Parameter names come from ConfigSet; each field stays null until this method runs.
            IDParam = DeleteAspect(ConfigSet.PublishIcon(19031), DbType.Int32);
            ContentsParam = DeleteAspect(ConfigSet.PublishIcon(24862), DbType.String);
            UpdateNumberParam = DeleteAspect(ConfigSet.PublishIcon(24881), DbType.Int64);
            DeletedParam = DeleteAspect(ConfigSet.PublishIcon(24908), DbType.Int32);
        }
    }
}
