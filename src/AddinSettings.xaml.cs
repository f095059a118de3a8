using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Documents;
using ActiproSoftware.Windows.Media.Imaging.IconEffects;
using LiteHtmlSharp.Wpf;
using IxdaRex.WPF;
using Seldevel.Controller;
using Seldevel.Licensing;

namespace IxdaRex
{
    public partial class AddinSettings : StreamSet
    {
        DispatcherTimer timer;
        System.Windows.Controls.Button ButtonClose;
        /// <summary>
        /// Seconds remaining on the welcome countdown; zero means no countdown is running and the
        /// button reads "Close".
        /// </summary>
        int SecondsLeft = 0;

        readonly int initialTimeout;
        bool blockDeactivation;

        public AddinSettings(ServerConnection connection, bool checkWelcomeTimer)
            : base(connection, "Welcome.htm")
        {
            // Read once at construction; later changes to the setting do not affect an open
            // window.
            initialTimeout = IxdaRex.WPF.MainWindow.GeneralSettings.ShowWelcomeScreen;

            Input inp = htmlPanel.Inputs.GetInputByTagID("comSupportedUpgrades");
            // The close button lives inside the rendered HTML, so it may be missing; every use
            // checks for null.
            ButtonClose = inp == null ? null : inp.Button;

            if (checkWelcomeTimer)
            {
                // Free mode always gets a 10 second countdown; other modes use the configured
                // value, and zero or less starts no timer.
                if (LoadBitmap.EffectiveMode == LicenseStatusMode.Free)
                    SecondsLeft = 10;
                else
                    SecondsLeft = initialTimeout;

                if (SecondsLeft > 0)
                {
                    // wait for the timeout
                    timer = new DispatcherTimer();

                    timer.Interval = TimeSpan.FromSeconds(1);
                    timer.Tick += OnTimerTick;
                    timer.Start();
                    // Any click inside the window stops the countdown so it cannot close the
                    // window under the user's hand.
                    PreviewMouseDown += WelcomeWindow_PreviewMouseDown;
                }
            }

            // Runs even without a timer so the button label starts as "Close" when SecondsLeft is
            // zero.
            UpdateButtonLabel();
            Closing += WelcomeWindow_Closing;
        }

        private void WelcomeWindow_Closing(object sender, EventArgs e)
        {
            // Unhooking first stops the deactivation that happens during closing from calling
            // Close again.
            Deactivated -= Window_Deactivated;
        }

        protected override void UncheckGroup(string link)
        {
            base.UncheckGroup(link);

            // Re-rendering replaces the HTML controls, so the close button reference is looked up
            // again and relabelled.
            Input inp = htmlPanel.Inputs.GetInputByTagID("comSupportedUpgrades");
            if (inp != null)
            {
                if (inp.Button != null)
                {
                    ButtonClose = inp.Button;
                    UpdateButtonLabel();
                }
            }
        }

        private void DetachCommand()
        {
            // stop the timer
            if (timer != null)
            {
                timer.Stop();
                // Zeroing the count makes the label revert to "Close" instead of freezing on a
                // number.
                SecondsLeft = 0;
                UpdateButtonLabel();
            }
        }

        private void WelcomeWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DetachCommand();
        }

        protected override void UpdateMemory(Action action)
        {
            // Following a link can move focus away; without this flag Window_Deactivated would
            // close the window.
            blockDeactivation = true;   // block deactivation while clicking the link

            DetachCommand();
            action();
        }

        private void OnTimerTick(object sender, EventArgs eventArgs)
        {
            SecondsLeft--;
            UpdateButtonLabel();

            // At 10 seconds the window closes on the tenth tick, after the label has shown
            // "Continue (1s)".
            if (SecondsLeft <= 0)
            {
                timer.Stop();
                Close();
            }
        }

        private void UpdateButtonLabel()
        {
            if (ButtonClose != null)
            {
                if (SecondsLeft == 0)
                    ButtonClose.Content = "Close";
                else
                    ButtonClose.Content = "Continue (" + SecondsLeft + "s)";
            }

        }

        public void Window_Deactivated(object sender, EventArgs e)
        {
            if (!blockDeactivation)
                Close();
        }
    }
}
