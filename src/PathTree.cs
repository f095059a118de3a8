/*
 * License view that adds a hidden gesture: four clicks on the advertising permission label, with
 * every gap between half a second and two seconds, call SplitDrive. Every tag, that one included,
 * is still passed to the base handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaRex.Core;
using IxdaRex.Core.Extensions;
using IxdaRex.Core.Localization;
using System.Windows;
using System.Windows.Controls;
using IxdaRex.Core.Licensing;
using LocalizationResources;
using System.Windows.Automation.Peers;
using Seldevel.Licensing;
using IxdaRex.Core.Controller;
using Seldevel.Controller;

namespace IxdaRex
{
    public class PathTree : EditorLoader
    {
        public PathTree(ServerConnection connection) : base(connection, "btnViewPrivacyPolicy")
        {

        }

        /// <summary>
        /// Holds only the four most recent click times, oldest first.
        /// </summary>
        List<DateTime> clickTimes = new List<DateTime>();

        protected override void SplitSymbol(string tag)
        {
            if (tag == "PermissionAdvertisingModeLabel")
            {
                clickTimes.Add(DateTime.Now);
                while (clickTimes.Count() > 4)
                {
                    clickTimes.RemoveAt(0);
                }

                // Counts consecutive gaps that are in range and stops at the first gap out of
                // range. For example, clicks at 0, 1, 2.5 and 3 s give gaps of 1, 1.5 and 0.5 s,
                // so count reaches 3, while a 0.3 s gap would end the count early.
                if (clickTimes.Count() == 4)
                {
                    DateTime previous = DateTime.MinValue;
                    int count = 0;
                    foreach (var time in clickTimes)
                    {
                        if (previous != DateTime.MinValue)
                        {
                            var ts = time.Subtract(previous);
                            if (ts > TimeSpan.FromSeconds(2))
                            {
                                break;
                            }
                            else if (ts < TimeSpan.FromSeconds(0.5))
                            {
                                break;
                            }
                            else
                            {
                                count++;
                            }
                        }

                        previous = time;
                    }

                    if (count == 3)
                    {
                        SplitDrive();
                    }
                }
            }

            base.SplitSymbol(tag);
        }
    }
}
