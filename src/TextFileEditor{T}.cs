/*
 * Describes a named, typed host statistic with a default value, an ID and a relative position. It
 * converts implicitly to and from PathOptions, the type its attribute names as its surrogate. The
 * indexer reads and writes this statistic's value through an IRouteHostStat.
 */
using System;
using System.Runtime.CompilerServices;
using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
    [HasSurrogateType(surrogateType: typeof(PathOptions))]
    public class TextFileEditor<T> : IHostStatDef
    {
        private T defaultValue;

        private int statDefId;

        private string name;

        private int relativePosition;

        public TextFileEditor(string name, T defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        public T DefaultValue
        {
            get =>
                defaultValue;
            set =>
                defaultValue = value;
        }

        object IHostStatDef.DefaultValue
        {
            get =>
                DefaultValue;
            // The cast throws InvalidCastException when the value is not a T; for a value type it
            // unboxes, so a boxed long fails when T is int.
            set =>
                DefaultValue = (T)value;
        }

        public int StatDefID
        {
            get =>
                statDefId;
            set =>
                statDefId = value;
        }

        public string Name
        {
            get =>
                name;
            set =>
                name = value;
        }

        public TypeCode TypeCode
        {
            get =>
                Type.GetTypeCode(typeof(T));
            // The type code is fixed by T, so any attempt to set it is refused.
            set =>
                throw new InvalidOperationException();
        }

        public int RelativePosition
        {
            get =>
                relativePosition;
            set =>
                relativePosition = value;
        }

        public static implicit operator TextFileEditor<T>(PathOptions def)
        {
            var name = def.Name;
            // A null default becomes default(T), for example 0 when T is int; a non-null value of
            // another type throws InvalidCastException at the cast.
            var defaultValue = def.DefaultValue != null ? (T)def.DefaultValue : default;
            return new TextFileEditor<T>(name, defaultValue)
            {
                StatDefID = def.StatDefID,
                RelativePosition = def.RelativePosition
            };
        }

        public static implicit operator PathOptions(TextFileEditor<T> def) =>
            new PathOptions(def.Name, def.DefaultValue)
            {
                StatDefID = def.StatDefID,
                RelativePosition = def.RelativePosition
            };

        /// <summary>
        /// The indexer appears to reflection and to other .NET languages as TestDialog instead of
        /// Item. When reading, a null hostStat returns the fallback.
        /// </summary>
        [IndexerName("TestDialog")]
        public T this[IRouteHostStat hostStat, T fallback = default] { get => hostStat is null ? fallback : hostStat.GetValue<T>(this, fallback); set => hostStat.SetValue(this, value); }
    }
}
