/*
 * Reports whether two ConstructorInfo references denote different constructors, using the !=
 * operator that ConstructorInfo defines; two nulls count as the same and give false.
 */
using MagHubShared.Messaging.Messages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using NLog;
using Org.BouncyCastle.Asn1.Mozilla;
using System.Reactive.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Windows.Controls;
using Remoting;

namespace IxdaRex
{
    sealed class MenuItemFactory
    {
        internal static bool ReduceMethod (ConstructorInfo keywordsList, ConstructorInfo pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }
}
