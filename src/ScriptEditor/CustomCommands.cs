/*
 * Creates six WPF routed UI commands once and exposes them as shared read-only fields that editor
 * windows can bind to handlers. Save, Run, StepOver and Search carry key gestures; Open and
 * NewFile carry none.
 */
namespace ScriptEditor
{
    using System.Windows.Input;

    static public class CustomCommands
    {
        /// <summary>
        /// The runtime runs this constructor before the first read of any field, so the commands
        /// are never null when used.
        /// </summary>
        static CustomCommands()
        {
            Save = new RoutedUICommand("Save", "Save", typeof(System.Windows.Shell.JumpPath),
                                       new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control) });

            // With no gesture collection, Open and NewFile are reached only through elements or
            // bindings that name them.
            Open = new RoutedUICommand("Open", "Open", typeof(System.Windows.Shell.JumpPath));
            NewFile = new RoutedUICommand("NewFile", "NewFile", typeof(System.Windows.Shell.JumpPath));

            Run = new RoutedUICommand("Run", "Run", typeof(System.Windows.Shell.JumpPath),
                                       new InputGestureCollection() { new KeyGesture(Key.F5, ModifierKeys.None) });

            StepOver = new RoutedUICommand("StepOver", "StepOver", typeof(System.Windows.Shell.JumpPath),
                                       new InputGestureCollection() { new KeyGesture(Key.F10, ModifierKeys.None) });

            // The command's Text and Name are "Find/Replace", not "Search".
            Search = new RoutedUICommand("Find/Replace", "Find/Replace", typeof(System.Windows.Shell.JumpPath),
                                       new InputGestureCollection() { new KeyGesture(Key.F3, ModifierKeys.None) });
        }

        public static readonly RoutedUICommand Save;
        public static readonly RoutedUICommand Open;
        public static readonly RoutedUICommand NewFile;
        public static readonly RoutedUICommand Run;
        public static readonly RoutedUICommand StepOver;
        public static readonly RoutedUICommand Search;
    }
}
