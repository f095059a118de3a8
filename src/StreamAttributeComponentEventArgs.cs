/*
 * Returns the runtime type handle of AlertTemplateIgnoreAttribute, which Type.GetTypeFromHandle
 * turns back into a Type object.
 */
using System;
using System.Net.Http;
using System.Windows;
using Seldevel.Alerts;
using TableDefinition = Seldevel.Common.TableDefinition;

namespace IxdaRex
{
    internal sealed class StreamAttributeComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(AlertTemplateIgnoreAttribute).TypeHandle;
        }
    }
}
