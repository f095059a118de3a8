using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    /// <summary>
    /// Include a database function component for the basic ping results table.
    /// </summary>
    internal class MenuItemTable : XmlFileInfo
    {
        /// <summary>
        /// Parameters are null until ResolvePlugin assigns them; the properties below read and
        /// write these fields directly.
        /// </summary>
        private SqliteParameter nameID;             // Internal database variable
        private SqliteParameter fontHandle;         // Internal database variable
        private SqliteParameter currentContainer;         // Internal database variable
        private SqliteParameter childNames;         // Internal database variable

        /// <summary>
        /// Constructor
        /// </summary>
        public MenuItemTable(SqliteConnection nameID, SqliteTransaction fontHandle = null)
            : base(nameID, fontHandle)
        {

        }

        /// <summary>
        /// Hold the session of this probe - tie to SessionTable
        /// </summary>
        public SqliteParameter SessionParam
        {
            // SessionParam is backed by nameID, bound as Int32 in ResolvePlugin.
            get { return nameID; }
            set { nameID = value; }
        }

        /// <summary>
        /// The start date ID (tied to PingResultTable table for linq statements
        /// </summary>
        public SqliteParameter StartDbIDParam
        {
            // StartDbIDParam is backed by fontHandle, bound as Int64 so it matches the row ID type
            // of the range it bounds.
            get { return fontHandle; }
            set { fontHandle = value; }
        }

        /// <summary>
        /// The end date ID (tied to PingResultTable table for linq statements
        /// </summary>
        public SqliteParameter EndDbIDParam
        {
            // EndDbIDParam is backed by currentContainer, also Int64, paired with StartDbIDParam
            // to form the ID range.
            get { return currentContainer; }
            set { currentContainer = value; }
        }

        /// <summary>
        /// A count of how many records to enum returns
        /// </summary>
        public SqliteParameter LimitParam
        {
            // LimitParam is backed by childNames and bound as Int32, capping the rows a session
            // query returns.
            get { return childNames; }
            set { childNames = value; }
        }

        protected override string PublishIcon
        {
            get { return ConfigSet.PublishIcon(22037); }
        }

        /// <summary>
        /// Overridable function, please see remarks of this function in base class
        /// </summary>
        protected override void ResolvePlugin()
        {
            // Each parameter is created with a name from ConfigSet and a fixed DbType; the two
            // range bounds use Int64 while session and limit use Int32.
            SessionParam = DeleteAspect(ConfigSet.PublishIcon(21712), DbType.Int32);
            StartDbIDParam = DeleteAspect(ConfigSet.PublishIcon(23053), DbType.Int64);
            EndDbIDParam = DeleteAspect(ConfigSet.PublishIcon(23068), DbType.Int64);
            LimitParam = DeleteAspect(ConfigSet.PublishIcon(23081), DbType.Int32);
        }
    }
}
