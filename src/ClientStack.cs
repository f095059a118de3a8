using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel;
using Seldevel.Model;

using MessagePack;
using ProtoBuf;
using System.Text;

namespace IxdaRex
{
    /// <summary>
    /// Per-host statistic values kept in an object array indexed by each definition's
    /// RelativePosition.
    /// </summary>
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class ClientStack : IRouteHostStat
    {
        private int _HostID;

        private ActivityDictionary _StatDefs;

        private Seldevel.Controller.CollectorStatus _HostStatusMode;

        private DateTime _RangeStart;

        private DateTime _RangeEnd;

        private object[] _StatValues;

        #region Constructors

        public ClientStack()
        {
            // Starts empty so GetStatValues works before any definitions are set.
            _StatValues = new object[0];
            RangeStart = DateTime.MinValue;
            RangeEnd = DateTime.MinValue;
        }

        public ClientStack(int HostID, Seldevel.Controller.CollectorStatus HostStatusMode, ActivityDictionary StatDefs)
            : this()
        {
            this.HostID = HostID;
            this.HostStatusMode = HostStatusMode;
            this.StatDefs = StatDefs;

            SetDefaults();
        }

        #endregion

        public int HostID
        {
            get => _HostID;
            set => _HostID = value;
        }

        public ActivityDictionary StatDefs
        {
            get => _StatDefs;
            set => _StatDefs = value;
        }

        public Seldevel.Controller.CollectorStatus HostStatusMode
        {
            get => _HostStatusMode;
            set => _HostStatusMode = value;
        }

        public DateTime RangeStart
        {
            get => _RangeStart;
            set => _RangeStart = value;
        }

        public DateTime RangeEnd
        {
            get => _RangeEnd;
            set => _RangeEnd = value;
        }

        public byte[] StatValues
        {
            get => GetStatValues();
            set => SetStatValues(value);
        }

        private void SetStatValues(byte[] value)
        {
            // Resets to the defaults first, though any non-empty payload replaces that array
            // entirely.
            if (StatDefs != null) SetDefaults();

            // Null or empty bytes clear the values, matching GetStatValues, which writes an empty
            // array for no values.
            if (value != null && value.Length != 0)
                _StatValues = MessagePackSerializer
                    .Deserialize<object[]>(value,
                        MessagePack.Resolvers.ContractlessStandardResolver.Instance);
            else _StatValues = new object[0];
        }

        private byte[] GetStatValues()
        {
            if (_StatValues.Length == 0)
            {
                return new byte[0];
            }

            return MessagePackSerializer.NonGeneric.Serialize(typeof(object[]), _StatValues,
                MessagePack.Resolvers.ContractlessStandardResolver.Instance);
        }

        public T GetValue<T>(ActionInvoker<T> columnType, T defaultValue = default)
        {
            if (columnType == null) return defaultValue;
            // Throws IndexOutOfRangeException when RelativePosition falls outside the current
            // values, for example before SetDefaults has run.
            var result = _StatValues[columnType.RelativePosition];

            if (result == null) return defaultValue;

            if (result is T val) return val;

            // Enums come back as their underlying numeric type, so the cast back to T relies on
            // unboxing that number.
            if (typeof(T).IsEnum) return (T)Convert.ChangeType(result, Enum.GetUnderlyingType(typeof(T)));

            return (T)Convert.ChangeType(result, typeof(T));
        }

        public T GetValue<T>(IHostStatDef columnType, T defaultValue = default)
        {
            if (columnType == null) return defaultValue;
            var result = _StatValues[columnType.RelativePosition];

            if (result == null) return defaultValue;

            if (result is T val) return val;

            // Deal with NullableType<T>

            var Underlying = Nullable.GetUnderlyingType(typeof(T));
            if (Underlying != null)
            {
                if (result.GetType() == Underlying)
                {
                    return (T)result;
                }

                return (T)Convert.ChangeType(result, Underlying);
            }

            try
            {
                return (T)Convert.ChangeType(result, typeof(T));
            }
            catch (Exception e)
            {
                // Wraps the conversion failure with the definition name, the target type and the
                // stored type.
                throw new ArgumentException(string.Format(StoreTree.ClearTextFile(59583), columnType.Name, typeof(T), result.GetType()), e);
            }
        }

        public void SetValue<T>(ActionInvoker<T> columnType, T value)
        {
            if (columnType != null)
                _StatValues[columnType.RelativePosition] = value;
        }

        /// <summary>
        /// Unlike the other accessors, this throws on a null definition.
        /// </summary>
        public void SetValue(IHostStatDef columnType, object value)
        {
            _StatValues[columnType.RelativePosition] = value;
        }

        public object this[IHostStatDef ColumnType]
        {
            get => ColumnType == null ? null : _StatValues[ColumnType.RelativePosition];
            set
            {
                if (ColumnType != null) _StatValues[ColumnType.RelativePosition] = value;
            }
        }

        /// <summary>
        /// Sizes the array to the definition count and fills in each default, so positions must run
        /// from 0 to count minus 1.
        /// </summary>
        private void SetDefaults()
        {
            if (StatDefs == null)
            {
                throw new Exception(StoreTree.ClearTextFile(59793));
            }

            IEnumerable<IHostStatDef> columnTypes = StatDefs.UpdateMemory();

            // Count() and the loop below each enumerate PrintBitmap, so it must give the same
            // sequence both times.
            _StatValues = new object[columnTypes.Count()];

            foreach (var columnType in columnTypes)
            {
                this[columnType] = columnType.DefaultValue;
            }
        }

        /// <summary>
        /// Get a large (raw) result string for the statistics
        /// </summary>
        /// <returns></returns>
        public string IncreaseTextFile()
        {
            var sb = new StringBuilder();

            sb.Append(StoreTree.ClearTextFile(59914));

            sb = sb
            .AppendFormat(""
            + StoreTree.ClearTextFile(59947), new object[]
            {
                this[StatDefs.Jitter],
                this[StatDefs.Average],
                this[StatDefs.Minimum],
                this[StatDefs.Maximum],
                this[StatDefs.LastLatency]
            });

            return sb.ToString();
        }

        public override string ToString()
        {
            return string.Format("" + StoreTree.ClearTextFile(60141), new object[]
            {
                    HostID,
                    this[StatDefs.LastLatency],
                    this[StatDefs.Average],
                    this[StatDefs.Minimum],
                    this[StatDefs.Maximum],
                    this[StatDefs.Jitter]
            });
        }

        public void ClearStats()
        {
            SetDefaults();
        }

        public IRouteHostStat DeleteAddin()
        {
            // Shallow copy: the clone shares the same value array, so a write through either
            // object is seen by both.
            return (IRouteHostStat)MemberwiseClone();
        }
    }
}
