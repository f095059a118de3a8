namespace Seldevel.Share
{
    using System;
    using System.Threading;
    using System.Net.Http;
    using IxdaRex;
    using Seldevel.Utils;
    using System.Globalization;

    public class ShareEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Seldevel.Share.ShareEntry"/> class.
        /// </summary>
        public ShareEntry()
        {
        }

        public string Target
        {
            get;
            set;
        }

        public DateTime ShareTime
        {
            get;
            set;
        }

        public string URL
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Concat(Target, Resources.Keywords_LicensingModel_MsgBoxLocalizationFmt23, TimeSpanParser.TimeSpanToDisplay(DateTime.Now - ShareTime, true), Resources.Keywords_LicensingModel_MsgBoxLocalizationFmt22);
        }

        public override bool Equals(object obj)
        {
            ShareEntry ms = obj as ShareEntry;
            if (ms == null)
            {
                return false;
            }

            return ((ms.Target == this.Target) && (ms.ShareTime == this.ShareTime) && (ms.URL == this.URL));
        }

        public override int GetHashCode()
        {
            return (string.Format(Resources.Keywords_LicensingModel_MsgBoxLocalizationFmt5, Target, ShareTime, URL).GetHashCode());
        }
                
        /// <summary>
        /// Gets the display formatted date.
        /// </summary>
        /// <value>The display date.</value>
        public string DisplayDate
        {
            get
            {
                CultureInfo ci = Thread.CurrentThread.CurrentCulture;
                DateTime localTime = ShareTime.ToLocalTime();
                return string.Format(Resources.Texts_Critical_CopiedToClipboard, localTime.ToString(ci.DateTimeFormat.ShortDatePattern), localTime.ToString(ci.DateTimeFormat.ShortTimePattern));
            }
        }
    }
}
