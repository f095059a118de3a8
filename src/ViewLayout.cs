/*
 * Defines a parameterized SQLite query on top of AssistantFactory, which receives the connection.
 * The query text comes from the ClearTextFile override, and CopyPciture creates five typed
 * parameters and stores them in properties. Callers use those properties to set the session, start
 * and end times, extra samples before the range, and the maximum number of samples.
 */
using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal class ViewLayout : AssistantFactory
    {
        private SqliteParameter sessionParam;
        private SqliteParameter startTimeParam;
        private SqliteParameter endTimeParam;
        private SqliteParameter extraSamplesBeforeParam;
        private SqliteParameter maxSamplesToLoad;

        #region Columns
        /// <summary>
        /// These zero-based ordinals index the columns of each result row.
        /// </summary>
        public const int CreationDateCol = 0;
        public const int TargetNameCol = 1;
        public const int NumPointsCol = 2;
        public const int DurationSecsCol = 3;
        #endregion

        public ViewLayout(SqliteConnection connection) : base(connection) { }

        public SqliteParameter SessionParam { get => sessionParam; set => sessionParam = value; }
        public SqliteParameter StartTimeParam { get => startTimeParam; set => startTimeParam = value; }
        public SqliteParameter EndTimeParam { get => endTimeParam; set => endTimeParam = value; }
        public SqliteParameter ExtraSamplesBeforeParam { get => extraSamplesBeforeParam; set => extraSamplesBeforeParam = value; }
        public SqliteParameter MaxSamplesToLoad { get => maxSamplesToLoad; set => maxSamplesToLoad = value; }

        #region Query
        protected override string ClearTextFile => StoreTree.ClearTextFile(23510);
        protected override void CopyPciture() {
            // Both time bounds are created as Int64, while the session, extra-sample and
            // sample-cap parameters are Int32, so assigned values must fit those types.
            SessionParam = PrintBitmap(StoreTree.ClearTextFile(22128), DbType.Int32);
            StartTimeParam = PrintBitmap(StoreTree.ClearTextFile(24956), DbType.Int64);
            EndTimeParam = PrintBitmap(StoreTree.ClearTextFile(24977), DbType.Int64);
            ExtraSamplesBeforeParam = PrintBitmap(StoreTree.ClearTextFile(24994), DbType.Int32);
            MaxSamplesToLoad = PrintBitmap(StoreTree.ClearTextFile(25031), DbType.Int32);
        }
        #endregion
    }
}
