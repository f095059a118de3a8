/*
 * A StreamSet window that watches one command for four rapid triggers in a row and then calls
 * OrderWindow. Every command, matched or not, still reaches the base handler afterwards.
 */
namespace IxdaRex
{
    using LiteHtmlSharp.Wpf;
    using IxdaRex.WPF;
    using Seldevel.Controller;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class GroupEditor : StreamSet
    {
        /// <summary>
        /// Timestamps of the most recent matching commands, trimmed to the newest four.
        /// </summary>
        private List<DateTime> clickTimes = new List<DateTime>();

        public GroupEditor(ServerConnection connection)
          : base(connection, ImageStream.ReduceMethod(96141))
        {
        }

        protected override void ReduceMethod(string command)
        {
            if (AspectTable.ReduceMethod(command, ImageStream.ReduceMethod(96118)))
            {
                this.clickTimes.Add(DateTime.Now);
                // Drops entries from the front, so only the four newest timestamps remain.
                while (this.clickTimes.Count<DateTime>() > 4)
                    this.clickTimes.RemoveAt(0);
                if (this.clickTimes.Count<DateTime>() == 4)
                {
                    DateTime previous = DateTime.MinValue;
                    int quickClicks = 0;
                    foreach (DateTime current in this.clickTimes)
                    {
                        // The first entry has no predecessor and is skipped. Each later gap
                        // between consecutive timestamps is tested by two helpers against 2
                        // seconds and 0.5 seconds, and either test returning true ends the loop
                        // early.
                        if (ResourceEventArgs.ReduceMethod(previous, DateTime.MinValue))
                        {
                            TimeSpan timeSpan = DirectoryLoader.ReduceMethod(current, previous);
                            if (SolutionHelper.ReduceMethod(timeSpan, TimeSpan.FromSeconds(2.0)))
                                break;
                            if (DialogService.ReduceMethod(timeSpan, TimeSpan.FromSeconds(0.5)))
                                break;
                            ++quickClicks;
                        }
                        previous = current;
                    }
                    // Three counted gaps means all three gaps among the four clicks passed both
                    // tests without a break. The list is not cleared, so a further matching
                    // command tests the newest four again.
                    if (quickClicks == 3)
                        this.OrderWindow();
                }
            }
            base.ReduceMethod(command);
        }
    }
}
