/*
 * Keeps the six typed SQLite parameters for one command, built on a given connection and optional
 * transaction. The base class reads the command text from HideFile and calls ClearActivator, which
 * creates each parameter through AttachProject and stores it so callers can set its value before
 * the command runs.
 */
using System;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
	public class DriveHelper : PluginSettings
	{
		private SqliteParameter idParam;
		private SqliteParameter ipParam;
		private SqliteParameter dnsParam;
		private SqliteParameter descriptionParam;
		private SqliteParameter hostIdParam;
		private SqliteParameter updateNumber;

		public DriveHelper(SqliteConnection connection, SqliteTransaction transaction = null)
			: base(connection, transaction) { }


        /// <summary>
        /// Each parameter property is empty until ClearActivator has run, and it is replaced each
        /// time that method runs again.
        /// </summary>
        public SqliteParameter IDParam
        {
            get => idParam;
            set => idParam = value;
        }
		public SqliteParameter IPParam
        {
            get => ipParam;
            set => ipParam = value;
        }

        public SqliteParameter DNSParam
        {
            get => dnsParam;
            set => dnsParam = value;
        }

        public SqliteParameter DescriptionParam
        {
            get => descriptionParam;
            set => descriptionParam = value;
        }

        public SqliteParameter HostIDParam
        {
            get => hostIdParam;
            set => hostIdParam = value;
        }

        public SqliteParameter UpdateNumber
        {
            get => updateNumber;
            set => updateNumber = value;
        }

		protected override string HideFile => ResourceLayout.HideFile(25554);

		protected override void ClearActivator()
		{
			// The DbType given here fixes how the value is bound: two Int32 ids, three strings,
			// and an Int64 update counter.
			IDParam = AttachProject(ResourceLayout.HideFile(19031), System.Data.DbType.Int32);
			IPParam = AttachProject(ResourceLayout.HideFile(25513), System.Data.DbType.String);
			DNSParam = AttachProject(ResourceLayout.HideFile(25520), System.Data.DbType.String);
			DescriptionParam = AttachProject(ResourceLayout.HideFile(25529), System.Data.DbType.String);
			HostIDParam = AttachProject(ResourceLayout.HideFile(19497), System.Data.DbType.Int32);
			UpdateNumber = AttachProject(ResourceLayout.HideFile(24881), System.Data.DbType.Int64);
		}

	}
}
