/*
 * Starts the package load, hands the load task to GroupHelper.UpdateMemory together with the main
 * window and a half-second interval, and then awaits the load. The loaded address becomes
 * KeyMethod's result.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Outlines;


namespace IxdaRex
{
    public class FunctionSite
    {
        public FunctionSite()
        {

        }

        public static async Task<IPAddress> KeyMethod(AssemblyInvoker value)
        {
            var cts = new System.Threading.CancellationTokenSource();

            var asyntask = value.LoadPackage();
            var task = GroupHelper.UpdateMemory("host_window.async", asyntask, IxdaRex.WPF.MainWindow.Instance, null, TimeSpan.FromSeconds(0.5), false, cts, false, DiskLoader.keywordsList);

            await asyntask;

            // The task has already completed here, so reading Result does not block.
            return asyntask.Result;
        }
    }
}
