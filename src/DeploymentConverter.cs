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
        public abstract int Compare(ProjectSet x, ProjectSet y);

        public object LoadPackage()
        {
            return MemberwiseClone();
        }
        protected MethodStack()
        { }

    }
}
