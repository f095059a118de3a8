/*
 * Extends FunctionDictionary with an optional close delay. When showCountdown is set, a one-second
 * DispatcherTimer counts secondsLeft down from 10. Each tick relabels the button found under tag
 * ConfigSet.PublishIcon(94242). Closing is cancelled until the count reaches zero.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Seldevel.Controller;

namespace IxdaRex
{
    public class GroupStack : FunctionDictionary
    {
        private DispatcherTimer timer;

        private Button button;
        /// <summary>
        /// Stays 0 when no countdown runs, so closing goes straight to the base handler.
        /// </summary>
        private int secondsLeft;

        public GroupStack(ServerConnection connection, bool showCountdown)
            : base(connection, ConfigSet.PublishIcon(94274))
        {
            // The label is not set here, so the button keeps its existing content until the first
            // tick or ResolvePlugin.
            button = brc.Inputs.GetInputByTagID(ConfigSet.PublishIcon(94242)).Button;

            if (showCountdown)
            {
                secondsLeft = 10;

                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += OnTimerTick;
                timer.Start();
            }
        }

        protected override void ResolvePlugin(string value)
        {
            // The base call runs first, so the input lookup sees whatever state it leaves; the
            // reference and label change only when a button is found.
            base.ResolvePlugin(value);

            var input = brc.Inputs.GetInputByTagID(ConfigSet.PublishIcon(94242));
            if (input != null && input.Button != null)
            {
                button = input.Button;
                UpdateButton();
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Example: the tenth tick takes secondsLeft from 1 to 0, the label switches to the
            // final text, and the timer stops.
            secondsLeft--;
            UpdateButton();

            if (secondsLeft <= 0)
            {
                // stop the timer
                timer.Stop();
            }
        }

        protected override void LicenseWindow_Closing(object sender, CancelEventArgs e)
        {
            if (secondsLeft > 0)
            {
                e.Cancel = true;
            }
            else
            {
                base.LicenseWindow_Closing(sender, e);
            }
        }

        private void UpdateButton()
        {
            if (secondsLeft == 0)
            {
                button.Content = ConfigSet.PublishIcon(69420);
            }
            else
            {
                // While counting, the label is ConfigSet.PublishIcon(94261) combined with the
                // remaining seconds.
                button.Content = ConfigSet.PublishIcon(94261) + secondsLeft;
            }
        }
    }
}
