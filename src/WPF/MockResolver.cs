using System;
using System.Windows.Input;

namespace IxdaRex.WPF
{
    public static class TraceCommands 
    {
        private static RoutedUICommand newTrace;
        private static RoutedUICommand stopTracing;
        private static RoutedUICommand startTracing;
        private static RoutedUICommand resetAndRestart;
        static TraceCommands()
        {
            InputGestureCollection commandKeys = new InputGestureCollection();
            commandKeys.Add(new KeyGesture(Key.T, ModifierKeys.Control, "Ctrl+T"));
            // Commands are built in the static constructor so each exists once and its key gesture
            // is fixed before any binding uses it.
            startTracing = new System.Windows.Input.RoutedUICommand("start tracing", "Start tracing", typeof(MainWindow), commandKeys);

            commandKeys = new InputGestureCollection();
            // The third argument is only the display text for the shortcut; the key and modifier
            // decide what triggers it.
            commandKeys.Add(new KeyGesture(Key.Q, ModifierKeys.Control, "Crl+Q"));
            stopTracing = new System.Windows.Input.RoutedUICommand("stop tracing", "Stop tracing", typeof(MainWindow), commandKeys);

            commandKeys = new InputGestureCollection();
            commandKeys.Add(new KeyGesture(Key.N, ModifierKeys.Control, "Crl+N"));
            newTrace = new System.Windows.Input.RoutedUICommand("new trace", "New trace", typeof(MainWindow), commandKeys);

            commandKeys = new InputGestureCollection();
            commandKeys.Add(new KeyGesture(Key.R, ModifierKeys.Control, "Crl+R"));
            resetAndRestart = new System.Windows.Input.RoutedUICommand("reset and restart", "Reset & restart", typeof(MainWindow), commandKeys);
        }
        public static RoutedUICommand NewTrace { get { return newTrace; } }
        public static RoutedUICommand StartTracing { get { return startTracing; } }
        public static RoutedUICommand ResetAndRestart { get { return resetAndRestart; } }
        public static RoutedUICommand StopTracing { get { return stopTracing; } }
    }
    public static class SettingsCommands
    {
        private static RoutedUICommand engineSettings;
        private static RoutedUICommand displaySettings;
        static SettingsCommands()
        {
            InputGestureCollection commandKeys = new InputGestureCollection();
            // D2 is the main keyboard 2 key, not the number pad.
            commandKeys.Add(new KeyGesture(Key.D2, ModifierKeys.Control, "Crl+2"));
            // The owner type passed here is the one WPF records for the command, so it differs
            // from the other settings command.
            engineSettings = new System.Windows.Input.RoutedUICommand("Engine settings", "Engine = default; Display", typeof(MainWindow), commandKeys);

            commandKeys = new InputGestureCollection();
            commandKeys.Add(new KeyGesture(Key.D1, ModifierKeys.Control, "Crl+1"));
            displaySettings = new System.Windows.Input.RoutedUICommand("Display settings", "Display = default; see context tabs in a window", typeof(MainWindow), commandKeys);
        }
        public static RoutedUICommand EngineSettings { get { return engineSettings; } }
        public static RoutedUICommand DisplaySettings { get { return displaySettings; } }
    }
    public static class CustomCommands
    {
        /// <summary>
        /// Has a setter, so any code can swap the command, and bindings made earlier keep the old
        /// instance.
        /// </summary>
        public static RoutedUICommand ClickCommand { get; set; } = new RoutedUICommand();
    }

}
