/*
 * Casts an object to a Windows SecurityIdentifier; other identity types such as an NTAccount raise
 * InvalidCastException rather than being translated.
 */
using System.Security.Principal;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class IconFactory
    {
        internal static System.Security.Principal.SecurityIdentifier ReduceMethod (object keywordsList)
        {
            return (System.Security.Principal.SecurityIdentifier)keywordsList;
        }
    }
}
