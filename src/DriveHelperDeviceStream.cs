/*
 * Resets a caller's string task awaiter to the default value, writing through the ref parameter;
 * the parameterless struct constructor gives the same value that default would.
 */
using System.Reactive.Concurrency;
using Seldevel;
using Seldevel.Alerts;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class DriveHelperDeviceStream
    {
        internal static void ReduceMethod (ref System.Runtime.CompilerServices.TaskAwaiter<string> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<string> ();
        }
    }
}
