using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxdaRex
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class DeploymentConverter : IComparer<ProjectSet>
    {
        [JsonProperty]
        public string Name { get; set; }
        public string Type { get; set; }
        public string Hint { get; set; }
        public string Caption { get; set; }
        public string MenuCaption { get; set; }
        public StubType GridType { get; set; } = StubType.addressAvailable | StubType.lockDisposed;
        public DomainQueue TextMeasurer { get; set; }
        public DomainInfo Align { get; set; }
        public bool CanChangeVisible { get; set; }
        public float SizeAbility { get; set; }
        [JsonProperty]
        public float RegisterIcon { get => aux; set => SplitSymbol(value); }
        protected float aux { get; set; }

        protected virtual void SplitSymbol(float wrapperCount)
        {
            aux = wrapperCount;
        }

        public string[] StatsNeeded { get; set; }

        [JsonProperty]
        public bool Visible { get; set; }

        public virtual string LoadConnection(ProjectSet wrapperCount)
        {
            return "";
        }
        public abstract int Compare(ProjectSet x, ProjectSet y);

        public object SelectVector()
        {
            return MemberwiseClone();
        }
        protected DeploymentConverter()
        { }

    }
}
