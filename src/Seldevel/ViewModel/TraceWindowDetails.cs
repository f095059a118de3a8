/*
 * Plain property bags with no behaviour. Trace and summary window records inherit position,
 * splitter, column-state and time-graph settings from a shared base. The summary record also holds
 * a list of per-host entries, and a separate record carries open-source license details.
 */
using IxdaRex;
using System;
using System.Collections.Generic;

namespace Seldevel.ViewModel
{
    public class TraceWindowDetails : WindowDetails
    {
        /// <summary>
        /// Starts as an empty list, so new instances can be filled without a null check, though the
        /// public setter can still replace it.
        /// </summary>
        public List<int> TimeGraphHostIDs { get; set; } = new List<int>();        
        public TraceWindowDetails()
        {
        }

        public string SessionID { get; set; }
    }
    public class SummaryWindowDetails : WindowDetails
    {
        /// <summary>
        /// Also starts empty; each entry pairs a session and host with its own time-graph flag.
        /// </summary>
        public List<SummaryHostDetails> Items { get; set; } = new List<SummaryHostDetails>();        
        public SummaryWindowDetails()
        {
        }

        public bool IsAllTargets { get; set; }
        public string SummaryUniqueID { get; set; }
        public double TraceInterval { get; set; }
    }
    public class SummaryHostDetails
    {
        public SummaryHostDetails()
        {
        }

        public string SessionID { get; set; }
        public int HostID { get; set; }
       
        public bool ShowTimeGraph { get; set; }
    }
    public class WindowDetails
    {
        public WindowDetails()
        {
        }

        public Seldevel.Common.SeldevelRect WindowPosition { get; set; }
        public float SplitterBarLocation { get; set; }
        public ActionFactory ColumnDisplayStates { get; set; }
        public TimeSpan TimeGraphViewPeriod { get; set; }
        /// <summary>
        /// Unlike TimeGraphViewPeriod this is a bare double, so its unit is not fixed by the type.
        /// </summary>
        public double FocusPeriod { get; set; }
    }

    /// <summary>
    /// Not derived from WindowDetails; it shares nothing with the window records.
    /// </summary>
    public class OpenSourceProductLicense
    {
        public OpenSourceProductLicense()
        {
        }

        public string ID { get; set; }
        public string ProductName { get; set; }
        public string LicenseType { get; set; }
        public string LicenseLink { get; set; }
        public string LicenseContent { get; set; }

    }
}
