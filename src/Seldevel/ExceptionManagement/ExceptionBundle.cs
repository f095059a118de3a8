using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;

namespace Seldevel.ExceptionManagement
{
    /// <summary>
    /// An exception report: the exception's text and stack, the system state, an optional
    /// screenshot and thread stacks. It is what the exception log (error_log.json) stores and what
    /// the server hands to its clients as JSON.
    /// </summary>
    public class ExceptionBundle
    {
        public ExceptionBundle()
        {
        }

        public ExceptionBundle(Exception exception)
        {
            Id = Guid.NewGuid().ToString("N");
            DateTimeOccured = DateTime.UtcNow;

            var chain = new List<Exception>();
            for (var ex = exception; ex != null; ex = ex.InnerException)
                chain.Add(ex);

            ExceptionType = string.Join(";", chain.Select(ex => ex.GetType().FullName));
            DisplayMessage = string.Join(Environment.NewLine, chain.Select(ex => ex.Message));
            ShortDisplayMessage = exception?.Message;
            StackTrace = exception?.ToString();

            // The hash covers the types and the stack frames, not the messages, so the same fault
            // reported with other values is logged as one occurrence.
            var hashSource = string.Join("|", chain.Select(ex => ex.GetType().FullName + ":" + ex.StackTrace));
            using (var md5 = MD5.Create())
                StackTraceHash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(hashSource))).Replace("-", "");
        }

        public string Id { get; set; }

        public DateTime DateTimeOccured { get; set; }

        /// <summary>Full type names of the exception and its inner exceptions, outermost first, separated by ';'.</summary>
        public string ExceptionType { get; set; }

        public string DisplayMessage { get; set; }

        public string ShortDisplayMessage { get; set; }

        public string StackTrace { get; set; }

        public string StackTraceHash { get; set; }

        /// <summary>The client's own bundle when this one came from the server.</summary>
        public ExceptionBundle ClientBoundaryExceptionBundle { get; set; }

        public byte[] Screenshot { get; set; }

        public string[] LicenseInfo { get; set; }

        public List<string> SystemState { get; set; }

        /// <summary>One entry a process: "id|name|path".</summary>
        public List<string> SystemRunnningProcesses { get; set; }

        public Dictionary<string, string[]> ThreadStackTraces { get; set; }

        public void SetSystemState(IxdaRex.PcitureTable systemState)
        {
            SystemState = systemState.SystemState;
            SystemRunnningProcesses = systemState.RunningProcesses;
        }

        public bool IsExceptionType<T>() where T : Exception
        {
            return (ExceptionType ?? string.Empty).Split(';').Contains(typeof(T).FullName);
        }

        public string ToJson(Formatting formatting)
        {
            return JsonConvert.SerializeObject(this, formatting);
        }

        /// <summary>A zip holding the bundle as JSON, for attaching to a report.</summary>
        public byte[] ToZip()
        {
            using (var outStream = new System.IO.MemoryStream())
            {
                using (var archive = new ZipArchive(outStream, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(archive.CreateEntry("exception.json", CompressionLevel.Fastest).Open(), Encoding.UTF8))
                {
                    writer.Write(ToJson(Formatting.Indented));
                }
                return outStream.ToArray();
            }
        }
    }
}
