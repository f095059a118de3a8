/*
 * An attribute class that can carry one optional description string.
 */
using System;

namespace IxdaRex
{
    class ConfigLayout : Attribute
    {
        /// <summary>
        /// Leaves Description null.
        /// </summary>
        public ConfigLayout()
        {
        }

        public ConfigLayout(string currentWrapper)
        {
            Description = currentWrapper;
        }


        public string Description { get; private set; }
    }
}
