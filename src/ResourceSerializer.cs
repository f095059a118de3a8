/*
 * Every method in this contract takes an int key first. Two methods return objects for the key and
 * one clears it. The last records a time, a duration, QueueInvoker statistics and ints against the
 * key.
 */
using System;
using System.Collections.Generic;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Controller;

namespace IxdaRex
{
    public interface ResourceSerializer
    {
        WindowManager UncheckGroup(int keywordsList);

        void UpdateMemory(int keywordsList, DateTime pathHandle, TimeSpan userData, IEnumerable<QueueInvoker> versionLength, IEnumerable<int> nodeMap);

        ConnectionStream LoadPackage(int keywordsList);

        void ClearOutline(int keywordsList);
    }
}
