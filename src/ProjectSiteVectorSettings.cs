/*
 * Keeps one assembly-wide static list of tuples, each pairing an Alert with a
 * LegacyAlertSettings.Alert; the list starts out null.
 */
namespace IxdaRex {
    using IxdaRex.WPF.LegacyMigrations;
    using System;
    using System.Collections.Generic;
    using Seldevel.Alerts;


    internal sealed class ProjectSiteVectorSettings {
        
        internal static List<Tuple<Alert, LegacyAlertSettings.Alert>> wrapperCount;
    }
}
