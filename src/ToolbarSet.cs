using System;
using MessagePack;
using MsgPack.Serialization;
using Newtonsoft.Json;
using ProtoBuf;
using Remoting;
using Seldevel.Diagnostics;
using Seldevel.Extensions;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Generic statistic definition that converts to and from TemplateOptions through the implicit
    /// operators below.
    /// </summary>
    [HasSurrogateType(typeof(TemplateOptions))]
    public class ToolbarSet<T> : IHostStatDef
    {
        private T _Value = default;

        private int _StatDefID;

        private string _Name;

        private int _Order;

        public ToolbarSet(string Name, T DefaultValue)
        {
            this.Name = Name;
            this.DefaultValue = DefaultValue;
        }

        public T DefaultValue
        {
            get => _Value;
            set => _Value = value;
        }

        object IHostStatDef.DefaultValue
        {
            get => DefaultValue;
            // Throws InvalidCastException when the boxed value is not a T.
            set => DefaultValue = (T)value;
        }

        public int StatDefID
        {
            get => _StatDefID;
            set => _StatDefID = value;
        }

        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        /// <summary>
        /// Always derived from T; setting it always throws, so T must be fixed when the definition
        /// is built.
        /// </summary>
        public TypeCode TypeCode
        {
            get => typeof(T).ToTypeCode();
            // ReSharper disable once ValueParameterNotUsed
            set => throw new InvalidOperationException();
        }

       /// <summary>
       /// Used by ClientStack as the index into its value array, so it must be below the number of
       /// definitions there.
       /// </summary>
       public int RelativePosition
        {
            get => _Order;
            set => _Order = value;
        }

        public static implicit operator ToolbarSet<T>(TemplateOptions def)
        {
            var name = def.Name;
            // A null stored default becomes default(T) instead of failing the cast for value
            // types.
            var defaultValue = def.DefaultValue == null ? default : (T)def.DefaultValue;

            return new ToolbarSet<T>(name, defaultValue)
            {
                StatDefID = def.StatDefID,
                RelativePosition = def.RelativePosition,
            };
        }

        public static implicit operator TemplateOptions(ToolbarSet<T> def)
        {
            return new TemplateOptions(def.Name, def.DefaultValue)
            {
                StatDefID = def.StatDefID,
                RelativePosition = def.RelativePosition
            };
        }

        /// <summary>
        /// A null route, or a route that lacks a value, yields defVal; the setter does not check
        /// route for null.
        /// </summary>
        public T this[IRouteHostStat route, T defVal = default]
        {
            get => route == null ? defVal : route.GetValue<T>(this, defVal);
            set => route.SetValue<T>(this, value);
        }
    }
}
