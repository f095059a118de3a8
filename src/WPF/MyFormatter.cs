using System;
using System.Collections.Generic;
using System.Linq;

using Fclp;
using Fclp.Internals;

namespace IxdaRex.WPF {
    /// <summary>
    /// Formats the help text: one line an option, "/name" and its description.
    /// </summary>
    public class MyFormatter : ICommandLineOptionFormatter {
        public string Format(IEnumerable<ICommandLineOption> options) {
            return string.Join(Environment.NewLine, options.Select(o => string.IsNullOrEmpty(o.Description) ? $"/{o.LongName}" : $"/{o.LongName}\t{o.Description}"));
        }
    }
}
