/*
 * Holds a target, a share time and a URL, and formats the target plus " @ " and display text
 * derived from the current time and ShareTime.
 */
using System;
using IxdaRex.ShareProviders;
using Seldevel.Utils;

namespace IxdaRex
{
    public class ActionDesigner
    {
        public ActionDesigner() { }

        string target;
        public string Target
        {
            get { return target; }
            set { target = value; }
        }

        DateTime shareTime;
        public DateTime ShareTime
        {
            get { return shareTime; }
            set { shareTime = value; }
        }

        string url;
        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        public override string ToString()
        {
            // DateTime.Now is read on every call, so the text changes as time passes even though
            // no field changes.
            return ComponentDictionary.ReduceMethod(Target, " @ ", TimeSpanParser.TimeSpanToDisplay(DirectoryLoader.ReduceMethod(DateTime.Now, ShareTime), true), " ");
        }
    }
}
