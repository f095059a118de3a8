/*
 * Attribute that can be applied repeatedly, and is not inherited, on assemblies, types, members,
 * parameters and delegates, carrying an exclude flag, a feature name, a strip flag and an
 * apply-to-members flag whose explicit assignment is tracked.
 */
using System;

namespace Seldevel
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    public class ObfuscationAttribute : Attribute
    {
        private bool _applyToMembers;
        /// <summary>
        /// Exclude and strip start true and the feature starts as "Remove", while apply-to-members
        /// starts false.
        /// </summary>
        private bool _exclude = true;
        private string _feature = "Remove";
        private bool _strip = true;

        /// <summary>
        /// Stays true until the ApplyToMembers setter runs, so a reader can tell an explicit false
        /// from the default.
        /// </summary>
        public bool MissingApplyToMembers { get; private set; } = true;
        public ObfuscationAttribute()
        {
        }
        public bool Exclude
        {
            get => this._exclude;
            set => this._exclude = value;
        }
        public string Feature
        {
            get => this._feature;
            set => this._feature = value;
        }
        public bool ApplyToMembers
        {
            get => this._applyToMembers;
            set
            {
                this._applyToMembers = value;
                this.MissingApplyToMembers = false;
            }
        }
        public bool StripAfterObfuscation
        {
            get => this._strip;
            set => this._strip = value;
        }
    }
}
