using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace IxdaRex
{
    /// <summary>
    /// The collector's samples as CSV (the PingServer's SaveCsv, a client's GetCsvString).
    /// </summary>
    public partial class ConditionAttribute
    {
        /// <summary>
        /// The CSV text of the samples from focusDateStart to focusDateEnd (ticks; all of them when
        /// either is -1).
        /// </summary>
        public string GetCsvString(bool wideFormat, string dateFormat, long focusDateStart, long focusDateEnd)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                QuoteProject(stream, wideFormat, dateFormat, new AddinFactory { Start = focusDateStart, End = focusDateEnd });
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Writes the complete samples of focusRange (all of them when it is null or unset), oldest
        /// first, with times in dateFormat. Narrow: a line per hop of each sample (time, hop, IP,
        /// name, latency in ms). Wide: a line per sample, with a latency column per host in the
        /// order the hosts first appear. A lost or missing reply leaves the latency empty. The
        /// stream stays open.
        /// </summary>
        public void QuoteProject(Stream csvDataStream, bool wideFormat, string dateFormat, AddinFactory focusRange)
        {
            List<MenuList> samples;
            lock (Entities)
                samples = (focusRange == null || focusRange.UncheckGroup() ? this.EditPath(-1) : this.EditPath(focusRange, -1)).Where(s => s.IsComplete).ToList();

            using (var writer = new StreamWriter(csvDataStream, new UTF8Encoding(false), 4096, true))
            {
                if (wideFormat)
                {
                    var columns = new List<AssistantDictionary>();
                    foreach (var sample in samples)
                        foreach (var hop in sample.ReduceMethod.Hosts)
                            if (!columns.Contains(hop.Value))
                                columns.Add(hop.Value);
                    writer.WriteLine(string.Join(",", new[] { "Time" }.Concat(columns.Select(host => CsvField(HostText(host))))));
                    foreach (var sample in samples)
                    {
                        var cells = new string[columns.Count];
                        foreach (var hop in sample.ReduceMethod.Hosts)
                            cells[columns.IndexOf(hop.Value)] = LatencyText(sample, hop.Key);
                        writer.WriteLine(string.Join(",", new[] { CsvField(sample.TraceDatime.ToString(dateFormat, CultureInfo.InvariantCulture)) }.Concat(cells.Select(cell => cell ?? string.Empty))));
                    }
                }
                else
                {
                    writer.WriteLine("Time,Hop,IP,Name,Latency (ms)");
                    foreach (var sample in samples)
                        foreach (var hop in sample.ReduceMethod.Hosts)
                            writer.WriteLine(string.Join(",", CsvField(sample.TraceDatime.ToString(dateFormat, CultureInfo.InvariantCulture)), hop.Key.ToString(CultureInfo.InvariantCulture),
                                hop.Value.IPAddress?.ToString() ?? string.Empty, CsvField(hop.Value.PreferredName), LatencyText(sample, hop.Key)));
                }
            }
        }

        private static string HostText(AssistantDictionary host)
        {
            var ip = host.IPAddress?.ToString() ?? string.Empty;
            return host.PreferredName == ip ? ip : host.PreferredName + " (" + ip + ")";
        }

        private static string LatencyText(MenuList sample, ushort hop)
        {
            return sample.HostLatencies.TryGetValue(hop, out var latency) && latency >= 0f && !float.IsNaN(latency)
                ? latency.ToString("0.###", CultureInfo.InvariantCulture) : string.Empty;
        }

        private static string CsvField(string text)
        {
            text = text ?? string.Empty;
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
