/*
 * Base class for a grid column that also orders ProjectSet rows by the cell text from
 * UncheckGroup. Because serialization is opt-in, only Name, UpdateMemory and Visible go to JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxdaRex
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class MethodStack : IComparer<ProjectSet>
    {
        [JsonProperty]
        public string Name { get; set; }
        public string Type { get; set; }
        public string Hint { get; set; }
        public string Caption { get; set; }
        public string MenuCaption { get; set; }
        public StubType GridType { get; set; } = StubType.addressAvailable | StubType.lockDisposed;
        public object TextMeasurer { get; set; }
        public GroupProvider Align { get; set; }
        public bool CanChangeVisible { get; set; }
        public float SizeAbility { get; set; }
        [JsonProperty]
        public float UpdateMemory { get => aux; set => SplitSymbol(value); }
        protected float aux { get; set; }

        protected virtual void SplitSymbol(float wrapperCount)
        {
            aux = wrapperCount;
        }

        public string[] StatsNeeded { get; set; }

        [JsonProperty]
        public bool Visible { get; set; }

        public virtual string UncheckGroup(ProjectSet wrapperCount)
        {
            return "";
        }
        /// <summary>
        /// Columns without an order of their own sort by their cell text.
        /// </summary>
        public virtual int Compare(ProjectSet x, ProjectSet y)
        {
            // With the base UncheckGroup returning empty text, every pair of rows compares equal.
            return string.CompareOrdinal(UncheckGroup(x), UncheckGroup(y));
        }

        /// <summary>
        /// A latency or percentage as its cell shows it.
        /// </summary>
        protected string ClearTemplate(float value)
        {
            // Shows at most one decimal: 12.34 becomes 12.3 and 5.0 becomes 5.
            return value.ToString("0.#");
        }

        public object LoadPackage()
        {
            // Makes a shallow copy, so the array and object members stay shared with the original.
            return MemberwiseClone();
        }
        protected MethodStack()
        { }

    }
}
