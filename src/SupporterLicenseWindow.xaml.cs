/*
 * A StreamSet window whose closing can be held back by a ten-second countdown. When the countdown
 * is started, a DispatcherTimer ticks every second, lowers secondsRemaining, relabels the close
 * button and stops at zero. Until then the Closing override cancels every close. UncheckGroup
 * fetches the button again after page content changes, so the label stays current.
 */
namespace IxdaRex
{
    using LiteHtmlSharp.Wpf;
    using Seldevel.Controller;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public class ActionCollection : StreamSet
    {
        private DispatcherTimer countdownTimer;
        private Button closeButton;
        /// <summary>
        /// Stays 0 when no countdown is requested, so closing is then never blocked.
        /// </summary>
        private int secondsRemaining;

        public ActionCollection(ServerConnection connection, bool startCountdown)
          : base(connection, ImageStream.ReduceMethod(95069))
        {
            this.closeButton = this.brd.Inputs.GetInputByTagID(ImageStream.ReduceMethod(95037)).Button;
            if (!startCountdown)
                return;
            this.secondsRemaining = 10;
            this.countdownTimer = new DispatcherTimer();
            this.countdownTimer.Interval = TimeSpan.FromSeconds(1.0);
            this.countdownTimer.Tick += new EventHandler(this.OnTimerTick);
            this.countdownTimer.Start();
        }

        protected override void UncheckGroup(string content)
        {
            base.UncheckGroup(content);
            Input closeInput = this.brd.Inputs.GetInputByTagID(ImageStream.ReduceMethod(95037));
            // New content may lack the button; in that case the earlier reference is kept and the
            // label is not updated.
            if (closeInput == null || closeInput.Button == null)
                return;
            this.closeButton = closeInput.Button;
            this.UpdateCloseButton();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Runs on the UI thread. After ten ticks the value reaches 0, the label switches to
            // fixed text and the timer stops.
            --this.secondsRemaining;
            this.UpdateCloseButton();
            if (this.secondsRemaining > 0)
                return;
            this.countdownTimer.Stop();
        }

        protected override void LicenseWindow_Closing(object sender, CancelEventArgs e)
        {
            if (this.secondsRemaining > 0)
                e.Cancel = true;
            else
                base.LicenseWindow_Closing(sender, e);
        }

        private void UpdateCloseButton()
        {
            // At 0 a fixed label is shown. Otherwise the remaining seconds are formatted into a
            // template string, for example 7 with seven seconds left.
            if (this.secondsRemaining == 0)
                this.closeButton.Content = ImageStream.ReduceMethod(70232);
            else
                this.closeButton.Content = ReferenceLoader.ReduceMethod(ImageStream.ReduceMethod(95056), this.secondsRemaining);
        }
    }
}
