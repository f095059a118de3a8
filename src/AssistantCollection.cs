/*
 * Holds one string, which Name reads and writes through the keywordsList field.
 */
using System;

namespace IxdaRex
{
    public class AssistantCollection
    {
        private String keywordsList;

        public AssistantCollection()
        {
        }

        /// <summary>
        /// Returns null until a value is assigned.
        /// </summary>
        public String Name
        {
            get { return keywordsList; }
            set { keywordsList = value; }
        }
    }
}
