/*
 * Gives scripts an instance that converts between TimeSpan values and display text; each method
 * only forwards to a static parser and keeps no state.
 */
using System;
using System.Net.Http;
namespace ScriptEngine
{
    public class JavascriptHelper
    {
        public JavascriptHelper() : base()
        {
        }
        /// <summary>
        /// Lets scripts show and parse time spans through Seldevel.Utils.TimeSpanParser.
        /// </summary>
        public string TimeSpanToDisplay(TimeSpan timeSpan)
        {
            return Seldevel.Utils.TimeSpanParser.TimeSpanToDisplay(timeSpan);
        }
        public TimeSpan TimeSpanFromString(string timeString)
        {
            return Seldevel.Utils.TimeSpanParser.TimeSpanFromString(timeString);
        }
    }
}
