/*
 * Tracks the state of a timeline view: the span of recorded traces, a time-graph window and a
 * focus window. Each window is stored as a right edge plus a period, and its left edge is derived
 * by subtraction. The interaction mode decides how the focus window follows the others: in
 * keywordsList it mirrors the time-graph window, in pathHandle it covers every trace from
 * OldestTrace to MostRecentTrace, and in userData its right edge tracks the newest trace. Most
 * setters act only when the value really changes, update the dependent windows, then raise an
 * event, so listeners see the settled state. DateTime.MinValue marks an unset time throughout.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    public class PathContext
    {
        public enum AssemblyList
        {
            keywordsList = 0,
            pathHandle = 1,
            userData = 2,
            versionLength = 3
        }

        /// <summary>
        /// Only keywordsList and pathHandle have a name here, so ReduceMethod throws
        /// KeyNotFoundException for userData or versionLength.
        /// </summary>
        private static Dictionary<AssemblyList, string> roleNames = new Dictionary<AssemblyList, string>
        {
            { AssemblyList.pathHandle, "Authentication" },
            { AssemblyList.keywordsList, "Product Splash" }
        };

        /// <summary>
        /// The window fields hold right edges and periods rather than left edges, so FocusLeftTime
        /// and TimeGraphLeftTime are always computed from them.
        /// </summary>
        private AssemblyList interactionMode;
        private DateTime mostRecentTrace;
        private DateTime oldestTrace;
        private bool isLiveScrolling;
        private DateTime timeGraphRightTime;
        private TimeSpan timeGraphPeriod;
        private DateTime focusRightTime;
        private TimeSpan defaultFocusPeriod;
        private TimeSpan focusPeriod;

        public static string ReduceMethod(AssemblyList entity)
        {
            return roleNames[entity];
        }

        /// <summary>
        /// Matches case-insensitively on a substring, and checks the pathHandle name before the
        /// keywordsList name, so "User Authentication Flow" gives pathHandle. Returns null when
        /// neither name occurs, and throws if role is null.
        /// </summary>
        public static AssemblyList? UncheckGroup(string role)
        {
            if (role.IndexOf(roleNames[AssemblyList.pathHandle], StringComparison.OrdinalIgnoreCase) >= 0) return AssemblyList.pathHandle;
            if (role.IndexOf(roleNames[AssemblyList.keywordsList], StringComparison.OrdinalIgnoreCase) >= 0) return AssemblyList.keywordsList;

            return null;
        }

        public event Action UpdateMemory;

        public bool InstantTraceGraphHostUpdates
        {
            get
            {
                // Reports whether the time graph should redraw immediately: always in pathHandle
                // and userData, in keywordsList only while live scrolling, and never in
                // versionLength.
                switch (InteractionMode)
                {
                    case AssemblyList.pathHandle:
                        return true;
                    case AssemblyList.userData:
                        return true;
                    case AssemblyList.keywordsList:
                        return IsLiveScrolling;
                    default:
                        return false;
                }
            }
        }

        public AssemblyList InteractionMode
        {
            get
            {
                return interactionMode;
            }

            set
            {
                // This uses the mode being left and runs even when value is unchanged. Leaving
                // userData or versionLength with a 10-minute focus stores 10 minutes as the
                // default, and re-entering either mode later restores it.
                if (interactionMode == AssemblyList.versionLength || interactionMode == AssemblyList.userData)
                {
                    DefaultFocusPeriod = FocusPeriod;
                }

                if (interactionMode != value)
                {
                    interactionMode = value;

                    switch (value)
                    {
                        // The focus window takes on the time graph's current window.
                        case AssemblyList.keywordsList:

                            LoadPackage();
                            break;

                        // The focus window is widened to span every recorded trace.
                        case AssemblyList.pathHandle:

                            ClearOutline();
                            break;

                        case AssemblyList.userData:

                            // The right edge of the focus window is pinned to the newest trace,
                            // and its period is restored from the saved default.
                            FocusRightTime = MostRecentTrace;

                            if (value != AssemblyList.versionLength)
                            {
                                FocusPeriod = DefaultFocusPeriod;
                            }

                            break;

                        case AssemblyList.versionLength:

                            if (value != AssemblyList.userData)
                            {
                                FocusPeriod = DefaultFocusPeriod;
                            }

                            break;
                    }

                    // Raised only after the new mode's focus adjustments are finished.
                    if (UpdateMemory != null)
                    {
                        UpdateMemory();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so HidePage fires once for the pair rather than once
        /// from each setter, and it does not fire at all when the focus already equals the
        /// time-graph window.
        /// </summary>
        private void LoadPackage()
        {
            if (FocusPeriod != TimeGraphPeriod || FocusRightTime != TimeGraphRightTime)
            {
                focusPeriod = TimeGraphPeriod;
                focusRightTime = TimeGraphRightTime;

                if (HidePage != null)
                {
                    HidePage();
                }
            }
        }

        /// <summary>
        /// For example, with traces from 10:00 to 10:30 the focus becomes right 10:30 with a period
        /// of 30 minutes, giving FocusLeftTime 10:00. OldestTrace must already hold its new value
        /// when this runs.
        /// </summary>
        private void ClearOutline()
        {
            if (FocusRightTime != MostRecentTrace || FocusLeftTime != OldestTrace)
            {
                focusRightTime = MostRecentTrace;
                focusPeriod = MostRecentTrace - OldestTrace;

                if (HidePage != null)
                {
                    HidePage();
                }
            }
        }

        public event Action ClearTemplate;

        public DateTime MostRecentTrace
        {
            get
            {
                return mostRecentTrace;
            }

            set
            {
                // The dependent updates run in a fixed order: the focus first, then the time graph
                // when live scrolling, and ClearTemplate last. In keywordsList mode, moving
                // TimeGraphRightTime also moves the focus through that setter.
                if (mostRecentTrace != value)
                {
                    mostRecentTrace = value;

                    if (InteractionMode == AssemblyList.userData)
                    {
                        FocusRightTime = value;
                    }
                    else if (InteractionMode == AssemblyList.pathHandle)
                    {
                        ClearOutline();
                    }

                    if (IsLiveScrolling)
                    {
                        TimeGraphRightTime = value;
                    }

                    if (ClearTemplate != null)
                    {
                        ClearTemplate();
                    }
                }
            }
        }

        public DateTime OldestTrace
        {
            get
            {
                return oldestTrace;
            }

            // Raises no event and triggers no recompute, so set this before MostRecentTrace for
            // pathHandle mode to pick it up.
            set
            {
                oldestTrace = value;
            }
        }

        public event Action IncreaseActivity;

        public bool IsLiveScrolling
        {
            get
            {
                return isLiveScrolling;
            }

            set
            {
                if (isLiveScrolling != value)
                {
                    isLiveScrolling = value;

                    // The focus is pulled to the newest trace only when live scrolling turns on,
                    // and only in userData or keywordsList mode. Turning it off leaves the focus
                    // where it is.
                    if (IsLiveScrolling)
                    {
                        if (InteractionMode == AssemblyList.userData || InteractionMode == AssemblyList.keywordsList)
                        {
                            FocusRightTime = MostRecentTrace;
                        }
                    }

                    if (IncreaseActivity != null)
                    {
                        IncreaseActivity();
                    }
                }
            }
        }

        public event Action UnregisterView;

        public DateTime TimeGraphRightTime
        {
            get
            {
                return timeGraphRightTime;
            }

            set
            {
                if (timeGraphRightTime != value)
                {
                    timeGraphRightTime = value;

                    // In keywordsList mode the focus right edge mirrors every change to this
                    // value.
                    if (InteractionMode == AssemblyList.keywordsList)
                    {
                        FocusRightTime = value;
                    }

                    if (UnregisterView != null)
                    {
                        UnregisterView();
                    }
                }
            }
        }

        public TimeSpan TimeGraphPeriod
        {
            get
            {
                return timeGraphPeriod;
            }

            set
            {
                if (timeGraphPeriod != value)
                {
                    timeGraphPeriod = value;

                    // In keywordsList mode the focus period mirrors every change to this value.
                    if (InteractionMode == AssemblyList.keywordsList)
                    {
                        FocusPeriod = value;
                    }

                    if (UnregisterView != null)
                    {
                        UnregisterView();
                    }
                }
            }
        }

        public DateTime TimeGraphLeftTime
        {
            get
            {
                // An unset right edge yields MinValue instead of a subtraction. A period reaching
                // back past DateTime.MinValue makes the subtraction throw.
                if (TimeGraphRightTime != DateTime.MinValue)
                {
                    return TimeGraphRightTime - TimeGraphPeriod;
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Raised on every change to the focus window, whether it comes from the setters,
        /// LoadPackage or ClearOutline.
        /// </summary>
        public event Action HidePage;

        public DateTime FocusRightTime
        {
            get
            {
                return focusRightTime;
            }

            set
            {
                if (focusRightTime != value)
                {
                    focusRightTime = value;

                    if (HidePage != null)
                    {
                        HidePage();
                    }
                }
            }
        }

        public TimeSpan DefaultFocusPeriod
        {
            get
            {
                return defaultFocusPeriod;
            }

            // Stores the value without raising any event. InteractionMode reads it back when it
            // enters userData or versionLength.
            set
            {
                defaultFocusPeriod = value;
            }
        }

        public TimeSpan FocusPeriod
        {
            get
            {
                return focusPeriod;
            }

            set
            {
                if (focusPeriod != value)
                {
                    focusPeriod = value;

                    if (HidePage != null)
                    {
                        HidePage();
                    }
                }
            }
        }

        public DateTime FocusLeftTime
        {
            get
            {
                if (FocusRightTime != DateTime.MinValue)
                {
                    return FocusRightTime - FocusPeriod;
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Formats the focus window as "start -&gt; end" in local time, and returns an empty string
        /// when either edge is MinValue or MaxValue.
        /// </summary>
        public string TestDirectory(DateTime earliestTime)
        {
            if (FocusLeftTime != DateTime.MinValue && FocusLeftTime != DateTime.MaxValue && FocusRightTime != DateTime.MinValue && FocusRightTime != DateTime.MaxValue)
            {
                DateTime startUtc;

                // When earliestTime is set and the focus begins before it, the start is clamped to
                // earliestTime. Despite their names, startUtc and endTimeUtc hold local times.
                if (earliestTime != DateTime.MinValue && FocusLeftTime.CompareTo(earliestTime) < 0)
                {
                    startUtc = earliestTime.ToLocalTime();
                }
                else
                {
                    startUtc = FocusLeftTime.ToLocalTime();
                }

                DateTime endTimeUtc = FocusRightTime.ToLocalTime();

                // A window of 10:00 to 10:45 spans 45 minutes, so showTime is true. For each edge,
                // the second argument is true when that time lies within the past day.
                bool showTime = (endTimeUtc - startUtc) <= TimeSpan.FromHours(1);

                return string.Format("{0} -> {1}", ResourceList.LoadPackage(startUtc, DateTime.Now - startUtc <= TimeSpan.FromDays(1), showTime), ResourceList.LoadPackage(endTimeUtc, DateTime.Now - endTimeUtc <= TimeSpan.FromDays(1), showTime));
            }

            return string.Empty;
        }

        /// <summary>
        /// Clears the four times to the unset marker without raising events. The periods and the
        /// mode are kept, and afterwards TestDirectory returns an empty string.
        /// </summary>
        public void LoadBitmap()
        {
            timeGraphRightTime = DateTime.MinValue;
            focusRightTime = DateTime.MinValue;
            mostRecentTrace = DateTime.MinValue;
            oldestTrace = DateTime.MinValue;
        }
    }
}
