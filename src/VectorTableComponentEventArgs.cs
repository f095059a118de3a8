/*
 * Holds one shared static list of tuples, each pairing an Alert with a LegacyAlertSettings.Alert.
 */
using System;
using System.Collections.Generic;
using IxdaRex.WPF.LegacyMigrations;
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class VectorTableComponentEventArgs
    {
        internal static List<Tuple<Alert, LegacyAlertSettings.Alert>> nameID;
    }
}
