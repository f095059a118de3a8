/*
 * Holds five SqliteParameter handles for this DialogOptions subclass: a 32-bit session value,
 * 64-bit start and end times, a 32-bit count of extra samples before the range and a 32-bit
 * maximum to load. UncheckGroup assigns all five through UpdateMemory.
 */
using Microsoft.Data.Sqlite;
using System.Data;
namespace IxdaRex {
    internal class OutlineFactory : DialogOptions {
        /// <summary>
        /// Four public constants with the values 0 through 3; no code in this class reads them.
        /// </summary>
        public const int afy = 0;
        public const int afz = 1;
        public const int aga = 2;
        public const int agb = 3;

        private SqliteParameter sessionParam;
        private SqliteParameter startTimeParam;
        private SqliteParameter endTimeParam;
        private SqliteParameter extraSamplesBeforeParam;
        private SqliteParameter maxSamplesToLoad;

        public OutlineFactory(SqliteConnection connection) : base(connection) {
        }

        public SqliteParameter SessionParam { get => sessionParam; set => sessionParam = value; }
        public SqliteParameter StartTimeParam { get => startTimeParam; set => startTimeParam = value; }
        public SqliteParameter EndTimeParam { get => endTimeParam; set => endTimeParam = value; }
        public SqliteParameter ExtraSamplesBeforeParam { get => extraSamplesBeforeParam; set => extraSamplesBeforeParam = value; }
        public SqliteParameter MaxSamplesToLoad { get => maxSamplesToLoad; set => maxSamplesToLoad = value; }

        /// <summary>
        /// Key 23510 appears only in this class. The session parameter reuses key 22128, which
        /// ComponentProvider and ReferenceStream also use.
        /// </summary>
        protected override string ReduceMethod => ImageStream.ReduceMethod(23510);

        protected override void UncheckGroup() {
            SessionParam = UpdateMemory(ImageStream.ReduceMethod(22128), DbType.Int32);
            // Start and end times are bound as Int64, while both sample counts below use Int32.
            StartTimeParam = UpdateMemory(ImageStream.ReduceMethod(24956), DbType.Int64);
            EndTimeParam = UpdateMemory(ImageStream.ReduceMethod(24977), DbType.Int64);
            ExtraSamplesBeforeParam = UpdateMemory(ImageStream.ReduceMethod(24994), DbType.Int32);
            MaxSamplesToLoad = UpdateMemory(ImageStream.ReduceMethod(25031), DbType.Int32);
        }
    }
}
