using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    // Caches the pages by their date and time, so that they are not rebuilt on every draw.
    public class ProcessSet
    {
        /// <summary>
        /// Page list with some pre allocated space.
        /// </summary>
        Dictionary<long, PageAttribute> pages;
        /// <summary>
        /// The time span the page set is valid for.
        /// </summary>
        System.TimeSpan timeSpan = TimeSpan.Zero;

        public ProcessSet()
        {
            // Starts with room for 100 entries.
            pages = new Dictionary<long, PageAttribute> (100);
        }

        /// <summary>
        /// The time span the page set is valid for.
        /// </summary>
        public System.TimeSpan ForTimeSpan
        {
            set
            {
                // The cache is cleared only when the check on the old and new span passes, because
                // cached labels are formatted for one resolution.
                if (MemorySettings.ReduceMethod (timeSpan, value))
                    lock (pages)
                    {
                        timeSpan = value;
                        pages.Clear ();
                    }
            }
        }

        /// <summary>
        /// Gets the page from going date and inserts it into
        /// the cache when needed or returns the one from the cache.
        /// </summary>
        public PageAttribute ReduceMethod(System.DateTime date, bool hasDate, Func<PageAttribute> createPage)
        {
            PageAttribute page;
            // The lock lets draws from several threads share one cache.
            lock (this.pages) { 
                if (this.pages.TryGetValue (date.Ticks, out page))
                {
                    // A cached label for the same time is reused only if its date state matches;
                    // otherwise it is rebuilt and replaces the entry.
                    if (page.HasDate == hasDate)
                        return page;
                    else
                    {
                        // We need to update the cached value, because the time changes.
                        page = createPage ();
                        this.pages[date.Ticks] = page;
                        return page;
                    }
                }
                else
                {
                    page = createPage ();
                    this.pages.Add (date.Ticks, page);
                    return page;
                }
            }
        }
    }

    // Class to represent a label. 
    public class PageAttribute
    {
        string label;
        double x;
        double markOffset;
        double width;
        bool hasDate;
        bool isShowing;

        public PageAttribute()
        {
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double MarkOffset
        {
            get { return markOffset; }
            set { markOffset = value; }
        }

        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        public bool HasDate
        {
            get { return hasDate; }
            set { hasDate = value; }
        }

        public bool IsShowing
        {
            get { return isShowing; }
            set { isShowing = value; }
        }
    }

    // Aka String builder. All time span labels are constructed here.
    public class ResourceList
    {
        /// <summary>
        /// Cache to prevent parsing time strings all over again.
        /// </summary>
        private ProcessSet pageCache;
        /// <summary>
        /// The view whose period is labeled.
        /// </summary>
        private ClientCollection view;
        static string timeSeparator;
        /// <summary>
        /// Page middle indentation plus page beginning indentation.
        /// </summary>
        const float LabelPadding = 4 + 4;

        /// <summary>
        /// Ctor.
        /// </summary>
        public ResourceList(ClientCollection view, ProcessSet pageCache)
        {
            this.view = view;
            this.pageCache = pageCache;
        }

        /// <summary>
        /// Gets a nice time span depending on the anount of ticks.
        /// </summary>
        System.TimeSpan GetResolution(double ticks)
        {
            // The resolution aims at about 40 page units per step and is then rounded up to the
            // next span in the list below. Example: 2 s per unit gives 80 s, which becomes 2
            // minutes.
            TimeSpan tResolution = System.TimeSpan.FromTicks ((long)(ticks * 40));

            // make it a reasonable amount of time
            if (tResolution.TotalSeconds <= 5)
                return TimeSpan.FromSeconds(5);

            if (tResolution.TotalSeconds <= 10)
                return TimeSpan.FromSeconds(10);

            if (tResolution.TotalSeconds <= 15)
                return TimeSpan.FromSeconds(15);

            if (tResolution.TotalMinutes <= 1)
                return TimeSpan.FromMinutes(1);

            if (tResolution.TotalMinutes <= 2)
                return TimeSpan.FromMinutes(2);

            if (tResolution.TotalMinutes <= 5)
                return TimeSpan.FromMinutes(5);

            if (tResolution.TotalMinutes <= 10)
                return TimeSpan.FromMinutes(10);

            if (tResolution.TotalMinutes <= 15)
                return TimeSpan.FromMinutes(15);

            if (tResolution.TotalMinutes <= 30)
                return TimeSpan.FromMinutes(30);

            if (tResolution.TotalMinutes <= 60)
                return TimeSpan.FromMinutes(60);

            if (tResolution.TotalHours <= 2)
                return TimeSpan.FromHours(2);

            if (tResolution.TotalHours <= 3)
                return TimeSpan.FromHours(3);

            if (tResolution.TotalHours <= 4)
                return TimeSpan.FromHours(4);

            if (tResolution.TotalHours <= 6)
                return TimeSpan.FromHours(6);

            if (tResolution.TotalHours <= 12)
                return TimeSpan.FromHours(12);

            if (tResolution.TotalHours <= 24)
                return TimeSpan.FromHours(24);

            if (tResolution.TotalHours <= 36)
                return TimeSpan.FromHours(36);

            // Past 36 hours the step is rounded up to whole hours.
            return TimeSpan.FromHours(System.Math.Ceiling(tResolution.TotalHours));
        }

        /// <summary>
        /// Gets the time separator of the current UI culture.
        /// </summary>
        static string TimeSeperator
        {
            get
            {
                // The separator is computed once from the current UI culture and kept for the life
                // of the process.
                if (timeSeparator == null)
                {
                    System.DateTime now = System.DateTime.Now;
                    timeSeparator = now.ToString (ImageStream.ReduceMethod (12706), System.Globalization.CultureInfo.CurrentUICulture).Contains (ImageStream.ReduceMethod (8768)) ? ImageStream.ReduceMethod (8768) : ImageStream.ReduceMethod (12527);
                }
                return timeSeparator;
            }
        }

        /// <summary>
        /// Returns the split time string parts and separator.
        /// </summary>
        public static PathSerializer UncheckGroup(System.DateTime date, bool longTime)
        {
            string format;
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            if (longTime)
                format = ci.DateTimeFormat.LongTimePattern; // resolution below a minute.
            else
                format = ci.DateTimeFormat.ShortTimePattern; // resolution of a minute and above.

            format = format
                .Replace(ImageStream.ReduceMethod(12709), ImageStream.ReduceMethod(12714))
                .Replace(ImageStream.ReduceMethod (12717), ImageStream.ReduceMethod (12722))
                .Replace(ImageStream.ReduceMethod(12725), ImageStream.ReduceMethod(12706))
                .Replace(ImageStream.ReduceMethod(10203), "");
            // The label is lower-cased, which also applies to any AM/PM designator.
            string s = date.ToString (format, ci).ToLowerInvariant ();

            string[] ss;
            {
                string dt = s;
                string[] ea = TreeNodeQueue.ReduceMethod (1);
                ea[0] = TimeSeperator;
                // Split into at most two parts, so only the first separator divides the label.
                ss = dt.Split (ea, 2, System.StringSplitOptions.None);
            }
            // With no separator found the whole string becomes First, and Last and Separator are
            // empty.
            if (MenuConverter.ReduceMethod(ss) == 1)
                return new PathSerializer
                {
                    First = s,
                    Last = string.Empty,
                    Separator = string.Empty
                };
            else
                return new PathSerializer
                {
                   First = ss[0],
                   Last = ss[1],
                   Separator = TimeSeperator
                };
        }

        /// <summary>
        /// Gets nice looking and fast string from date.
        /// </summary>
        public static string UpdateMemory(System.DateTime date)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            return date.ToString (ci.DateTimeFormat.ShortDatePattern, ci);
        }

        // Gets the label parts from date and time.
        public static PathSerializer LoadPackage(System.DateTime date, bool withDate, bool longTime)
        {
            PathSerializer s = UncheckGroup (date, longTime);

            PathSerializer sd = new PathSerializer ();
            if (withDate)
            {
                sd.First = UpdateMemory (date);
                sd.Separator = ImageStream.ReduceMethod(10203);
                // With a date, the whole time is joined into Last and the date goes in First.
                sd.Last = ConnectionConverter.ReduceMethod (s.First, ImageStream.ReduceMethod(8768), s.Last);
            }
            else
            {
                sd.First = s.First;
                sd.Separator = ImageStream.ReduceMethod(8768);
                sd.Last = s.Last;
            }

            return sd;
        }

        PageAttribute CreatePage(System.DateTime date, bool longTime, bool hasDate, System.Func<string, double> measureText)
        {
            PageAttribute page = new PageAttribute
            {
                HasDate = hasDate
            };
            PathSerializer s = LoadPackage (date, hasDate, longTime);
            // Label widht.
            double lw = measureText (s.First);
            double rw = measureText (s.Last);
            double msw = measureText (s.Separator);
            page.Label = s.ToString ();
            // The mark sits in the middle of the separator, so the label is aligned on it.
            page.MarkOffset = lw + msw / 2d;
            // Width includes fixed padding, which keeps space between neighbouring labels.
            page.Width = lw + msw + rw + LabelPadding;
            return page;
        }

        /// <summary>
        /// Gets the page labels in order they are visible going right.
        /// Also sets the following properties of the page labels:
        ///     - Label
        ///     - X
        ///     - Width
        /// </summary>
        /// <param name="measureText">A delegate to determine the text length.</param>
        /// <param name="pages">
        /// Amount of pages presented in the draw area. Makes a true amount of pages depending on the time span and amount of pages. The result contains
        /// a couple of extra pages to give a smooth Draw on moving of time span.
        /// </param>
        public PageAttribute[] ClearTemplate(System.Func<string, double> measureText, int pages)
        {
            #region Preconditions and initialization.
            if (view.ViewPeriod == TimeSpan.Zero || view.ViewRightTime == DateTime.MaxValue || view.ViewRightTime == DateTime.MinValue || pages == 0)
                return ProcessLoader.ReduceMethod(0);

            // r is ticks of the view period per page unit, so one page unit spans r ticks.
            // Example: a 10 minute period over 600 units gives 6,000,000,000 / 600 = 10,000,000
            // ticks, one second per unit.
            double r = view.ViewPeriod.Ticks / pages;
            // Get resolution. One for each day/hour/minute/second.
            System.TimeSpan rs = GetResolution(r); 
            // Max page width measured from date label or divider to beginning of time label.
            int mpw = (int)(rs.Ticks / r);

            // Max amount of pages that can be displayed. The amount of pages displayed depend on the size of them and a static space for a divider.
            long gl = view.ViewPeriod.Ticks / rs.Ticks + 3;
            // Also for the first page a divider and for the last a date.
            gl += 3;
            // Let's render a few more pages at the sides to prevent odd label positioning on the moving of left and right times.
            PageAttribute[] labels = ProcessLoader.ReduceMethod(checked((int)gl));

            // Start with a nice looking time. This should be a multiple of the ticks of the resolution.
            System.DateTime rt = view.ViewRightTime.ToLocalTime();
            // Integer division floors the left edge to a multiple of rs, and adding rs moves to
            // the first boundary inside the view. Example: with rs of 5 s and a left edge at
            // 12:00:07, st is 12:00:10.
            System.DateTime st = new DateTime((rt.Ticks - view.ViewPeriod.Ticks) / rs.Ticks * rs.Ticks + rs.Ticks); // Put it to the first bound of the resolution.
            // A start time at a DateTime limit cannot be stepped from, so no labels are returned.
            if (st == System.DateTime.MinValue || st == System.DateTime.MaxValue)
                return ProcessLoader.ReduceMethod(0);
            #endregion
            #region Date and time constructs for nice looking labels.
            // Time format based on the resolution.
            bool longTime = rs.TotalMinutes < 1d;
            #endregion
            // When on the pages there is too much space to go 1 page we should 
            // skip every page.
            double ppx = double.MinValue;
            int ppi = 0;
            // The loop starts two steps before st so labels partly off the left edge are still
            // placed, and it stops after gl steps so the array never overflows.
            for (int i = -2; i < gl - 2; i++)
            {
                System.DateTime time = st.AddTicks (i * rs.Ticks);
                if (time == System.DateTime.MaxValue || time == System.DateTime.MinValue)
                    return ProcessLoader.ReduceMethod(0);

                // x is the distance from the right time in page units, shifted by pages so the
                // right edge sits at pages and the left edge near zero.
                float x = (float)(time.Subtract (rt).Ticks / r) + pages;
                // isDate is cached with the label, so a label is rebuilt when its date state
                // differs from the cached one.
                bool isDate = DialogEventArgs.ReduceMethod (time.AddDays (1d), System.DateTime.Now);
                PageAttribute l = this.pageCache.ReduceMethod (time, isDate, () => CreatePage (time, longTime, isDate, measureText));
                l.IsShowing = true;
                // The mark, not the label's left edge, is aligned with the time, so X is moved
                // left by the mark offset.
                l.X = x - l.MarkOffset;
                if (l.Width > mpw)
                {
                    // Only show pages that are at resolution.
                    // When max page wwidth is zero the page width is invalid.
                    // This can happen when mpw is very small.
                    if (mpw == 0)
                        l.IsShowing = false;
                    else if ((long)System.Math.Round((double)(time.Ticks / rs.Ticks)) % (int)(l.Width / mpw + 1d) != 0)
                        l.IsShowing = false;
                }
                // Check for collision between other pages or skip if set.
                if (l.X <= ppx)
                    l.IsShowing = false;

                // Only add the page to the list when it is visible.
                if (l.IsShowing)
                {
                    // Gets the x bound of the page.
                    ppx = l.X + l.Width;
                    // Add it to result.
                    labels[ppi] = l;
                    ppi++;
                }
            }
            // Trim the result, since there are more pages preallocated then we needed in the most cases.
            System.Array.Resize(ref labels, ppi);

            return labels;
        }

        /// <summary>
        /// Container class that holds the labels parts as well and the separator to make a correct label.
        /// </summary>
        public class PathSerializer
        {
            string first;
            string last;
            string separator;
            /// <summary>
            /// Gets or sets the first label part.
            /// </summary>
            public string First
            {
                get { return first; }
                set { first = value; }
            }

            /// <summary>
            /// Gets or sets the last label part.
            /// </summary>
            public string Last
            {
                get { return last; }
                set { last = value; }
            }

            /// <summary>
            /// Gets or sets the separator.
            /// </summary>
            public string Separator
            {
                get { return separator; }
                set { separator = value; }
            }

            /// <summary>
            /// Final label when combined together.
            /// </summary>
            public override string ToString()
            {
                return ConnectionConverter.ReduceMethod (First, Separator, Last);
            }

            /// <summary>
            /// Lets the object be used directly wherever a string is expected.
            /// </summary>
            public static implicit operator string(PathSerializer serializer)
            {
                return serializer.ToString ();
            }
        }
    }
}
