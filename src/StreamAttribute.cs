using System;
using System.Collections.Generic;
using Seldevel.Alerts;

namespace IxdaRex
{
    /// <summary>
    /// Alert configuration storage: save each config kind, act on an item by its ID, rebuild the
    /// whole set, and append or read log entries.
    /// </summary>
    public interface StreamAttribute
    {
        void ClearTextFile(AlertComponentConfigBundle bundle);
        void CopyPciture(HostMaskAlertBinding binding);
        void PrintBitmap(SessionHostAlertBinding binding);
        void IncreaseTextFile(AlertConfig config);
        void ClearBookmark(AlertConditionConfig config);
        void BatchBuildPage(AlertActionConfig config);
        void OpenSelection(String id);
        void SavePlugin(String id);
        void EditReference(String id);
        void ViewResource(String id);
        void CheckTextFile(String id);

        /// <summary>
        /// Returns the full set of alert configs as one collection.
        /// </summary>
        AlertConfigCollections RebuildMenuItem();

        /// <summary>
        /// Appends a log entry together with a count.
        /// </summary>
        void AddNode(AlertLogEntry entry, int count);
        /// <summary>
        /// Returns log entries as a lazy sequence; callers that need a snapshot should copy it.
        /// </summary>
        IEnumerable<AlertLogEntry> AddCondition();
    }
}
