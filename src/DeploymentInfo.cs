/*
 * Class attribute that keeps one string from its constructor and exposes it as a read-only
 * Description.
 */
using System;

namespace IxdaRex
{
    /// <summary>
    /// Only classes can carry it, at most once each.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DeploymentInfo : Attribute
    {
        public DeploymentInfo(string keywordsList)
        {
            Description = keywordsList;
        }

        /// <summary>
        /// Only the constructor sets this, storing its argument unchanged.
        /// </summary>
        public string Description { get; private set; }
    }
}
