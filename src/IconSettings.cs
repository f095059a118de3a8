/*
 * Views an object as a SessionAlreadyInUseException, giving null for null or for any other
 * exception, so a caller can single out that failure by testing for null.
 */
using System.Runtime;
using NLog;
using SharpPcap;
using Seldevel.Common;
using Seldevel.ExceptionManagement;
using Seldevel.Licensing;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class IconSettings
    {
        internal static Seldevel.Persistence.SessionAlreadyInUseException ReduceMethod (object keywordsList)
        {
            return keywordsList as Seldevel.Persistence.SessionAlreadyInUseException;
        }
    }
}
