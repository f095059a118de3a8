using System;
using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Host statistic definition specific to value type
    /// </summary>
    /// <typeparam name="T">Type of host statistic</typeparam>
    [Remoting.HasSurrogateType(typeof(ActionSettings))]
    public class PageType<T> : IHostStatDef
    {
        private T defaultValue;
        private int statDefId;
        private string name;
        private int relativePosition;

        /// <summary>
        /// Creates a host statistic definition.
        /// </summary>
        /// <param name="name">Name of the host statistic</param>
        /// <param name="value">Default value of the host statistic</param>
        public PageType(string name, T value)
        {
            // StatDefID and RelativePosition stay 0 until they are set.
            Name = name;
            DefaultValue = value;
        }

        /// <summary>
        /// Gets or sets the default value of the host statistic
        /// </summary>
        public T DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        #region IHostStatDef Members

        /// <summary>
        /// The setter unboxes to T. A value of another type throws InvalidCastException, and null
        /// throws NullReferenceException when T is a value type.
        /// </summary>
        object IHostStatDef.DefaultValue
        {
            get { return DefaultValue; }
            set { DefaultValue = (T)value; }
        }

        /// <summary>
        /// Gets or sets the host statistic database ID
        /// </summary>
        public int StatDefID
        {
            get { return statDefId; }
            set { statDefId = value; }
        }

        /// <summary>
        /// Gets or sets the host statistic name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the host statistic data type
        /// </summary>
        public TypeCode TypeCode
        {
            // The type code follows from T each time it is read. It cannot be stored, so the
            // setter always throws InvalidOperationException.
            get { return FunctionLoader.DetachControl(typeof(T)); }
            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Gets or sets the host statistic relative position
        /// </summary>
        public int RelativePosition
        {
            get { return relativePosition; }
            set { relativePosition = value; }
        }

        /// <summary>
        /// Converts from an untyped ActionSettings to a typed PageType
        /// </summary>
        /// <param name="def">Untyped host statistic definition</param>
        /// <returns>Typed host statistic definition</returns>
        /// <exception cref="InvalidCastException">The type of the host statistic (def.TypeCode) does not match typeof(T)</exception>
        public static implicit operator PageType<T>(ActionSettings def)
        {
            // A null DefaultValue becomes default(T), so a value-type T does not fail on unboxing
            // null. A non-null value of another type throws InvalidCastException.
            return new PageType<T>(def.Name, (T)(def.DefaultValue == null ? default(T) : (T)def.DefaultValue)) { StatDefID = def.StatDefID, RelativePosition = def.RelativePosition };
        }

        /// <summary>
        /// Convers from a typed PageType to an untyped ActionSettings
        /// </summary>
        /// <param name="def">Typed host statistic definition</param>
        /// <returns>Untyped host statistic definition</returns>
        public static implicit operator ActionSettings(PageType<T> def)
        {
            // Copies the name, default, database ID and position. A value-type default is boxed
            // into the untyped definition.
            return new ActionSettings(def.Name, def.DefaultValue) { StatDefID = def.StatDefID, RelativePosition = def.RelativePosition };
        }

        #endregion

        /// <summary>
        /// Gets the value of the specified host statistic defined by this definition on the specified host
        /// </summary>
        /// <param name="host">Host whose host statistic value should be retrieved</param>
        /// <param name="defaultValue">Value that will be returned if host is null or holds no value</param>
        /// <returns>The value of the specified host statistic</returns>
        /// <exception cref="InvalidCastException">The type of the host statistic (host[this.Name]) cannot
        /// be converted to type T</exception>
        [IndexerName("DisposeResource")]
        public T this[IRouteHostStat host, T defaultValue = default(T)]
        {
            get
            {
                if (host == null)
                {
                    return defaultValue;
                }
                else
                {
                    return host.GetValue<T>(this, defaultValue);
                }
            }
            set
            {
                // Unlike the getter, the setter has no null branch, so host must not be null.
                host.SetValue<T>(this, value);
            }
        }
    }
}
