/*
 * Extension that queues an action on a Dispatcher at the given priority and returns without
 * waiting for it to run.
 */
using System;
using System.Windows.Threading;

namespace IxdaRex
{
    public static class PageSerializer
    {
        public static void ClearTextFile(this Dispatcher dispatcher, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            dispatcher.BeginInvoke(action, priority, null);
        }
    }
}
