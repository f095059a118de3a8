using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// Collects the system state that an exception bundle carries: a few lines about the machine
    /// and the process, and the running processes as "id|name|path".
    /// </summary>
    public class PcitureTable
    {
        public PcitureTable()
        {
            var process = System.Diagnostics.Process.GetCurrentProcess();
            SystemState = new List<string>
            {
                "OS: " + Environment.OSVersion,
                "64-bit OS: " + Environment.Is64BitOperatingSystem,
                "64-bit process: " + Environment.Is64BitProcess,
                "CLR: " + Environment.Version,
                "Processors: " + Environment.ProcessorCount,
                "Working set: " + process.WorkingSet64,
                "Threads: " + process.Threads.Count,
                "Started: " + process.StartTime.ToUniversalTime().ToString("u"),
                "Command line: " + Environment.CommandLine,
            };

            RunningProcesses = System.Diagnostics.Process.GetProcesses().Select(p =>
            {
                string path;
                try
                {
                    path = p.MainModule?.FileName;
                }
                catch
                {
                    path = string.Empty;
                }
                return p.Id + "|" + p.ProcessName + "|" + path;
            }).ToList();
        }

        public List<string> SystemState { get; }

        public List<string> RunningProcesses { get; }
    }
}
