/*
 * Hosts a WPF debugger window for scripts run by a Jint engine on another thread. The window gets
 * its own dispatcher on a dedicated STA thread, and the BatchBuildPage overloads bring a file, a
 * template or script text into editor tabs and attach the engine. Each engine step reaches
 * _jsEngine_Step on the script thread, which decides from NextAction, the call-stack depth and the
 * editors' breakpoint indicators whether to pause. A pause blocks the script thread on
 * stepCompletion until a toolbar button completes it, while EnterDebugger shows the statement,
 * call stack and locals. Engine positions reach editor lines through ResolveReference, either
 * directly against lastFileId or through the template's source mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Text.Tagging.Implementation;
using ActiproSoftware.Windows.Controls.PropertyGrid;
using Jint.Runtime.Debugger;
using Microsoft.Win32;

namespace IxdaRex
{
    /// <summary>
    ///   Logique d'interaction pour RegistryProvider.xaml
    /// </summary>
    public partial class RegistryProvider : Window
    {
        #region Enums

        /// <summary>
        /// Choices offered while paused; the same values are kept in NextAction to steer the
        /// following steps, and doBreak acts on Stop and Restart itself.
        /// </summary>
        public enum AspectProvider
        {
            Continue,
            StepOver,
            StepInto,
            StepOut,
            Stop,
            Restart
        }

        /// <summary>
        /// Callback type of EnabledChanged; doBreak calls it directly on the script thread rather
        /// than through the dispatcher, so handlers run on the paused script's thread.
        /// </summary>
        public delegate void SymbolCollection(bool Enabled);

        #endregion

        #region Constructor

        /// <summary>
        /// Must run on the thread that will own the window's dispatcher, as ViewStream.Run does; it
        /// restores the break checkbox from the per-user registry value that cbBreakEnabled_Clicked
        /// writes.
        /// </summary>
        public RegistryProvider()
        {
            InitializeComponent();

            // The key is opened writable but only read here; when it is missing, the checkbox
            // keeps its XAML state.
            using (var key = Registry.CurrentUser.OpenSubKey(StoreTree.ClearTextFile(89414), true))
            {
                if (key != null)
                    try
                    {
                        // The current checkbox state, as 1 or 0, is the default when the value is
                        // absent, and any non-zero stored value counts as checked; a stored value
                        // that isn't an int fails the cast and the catch ignores it.
                        cbBreakEnabled.IsChecked = (((int)key.GetValue(StoreTree.ClearTextFile(120502), (cbBreakEnabled.IsChecked == true) ? 1 : 0)) != 0);
                    }
                    catch
                    {
                        // ignored
                    }
            }

            // With breaking disabled, the entry points set NextAction to Continue, so only
            // breakpoints pause; in that case the window starts minimized.
            if (cbBreakEnabled.IsChecked == false)
                WindowState = WindowState.Minimized;

            // Shut down this window's dispatcher once the window has been closed.
            Closed += (sender, e) => Dispatcher.InvokeShutdown();

            // Unhandled exceptions
            Dispatcher.UnhandledException += (sender, e) => { MessageBox.Show(e.Exception.Message); e.Handled = true; };
        }

        #endregion

        /// <summary>
        /// Creates the debugger window on a new thread that runs its own dispatcher loop, and
        /// returns it once the constructor has finished; later UI calls must go through the
        /// window's Dispatcher. If the constructor throws, the event is still set, null is
        /// returned, and the error goes to onError or to a message box.
        /// </summary>
        public static RegistryProvider RebuildMenuItem(PcitureSite onError)
        {
            // Holds the state shared with the new thread; the thread is made STA before Start
            // because WPF windows require a single-threaded apartment.
            ViewStream job = new ViewStream();
            job.onError = onError;

            // Create our manual event
            job.created = new ManualResetEventSlim();

            // Create our dispatcher thread
            Thread dispatcherThread = new Thread(new ThreadStart(job.Run));

            // Set our thread apartment state
            dispatcherThread.SetApartmentState(ApartmentState.STA);

            // Start
            dispatcherThread.Start();

            // Wait for our manual event to be set
            job.created.Wait();

            // Read only after the wait, which orders it after the assignment on the other thread;
            // it is null when construction failed.
            return job.window;
        }
        /// <summary>
        /// Carries the window, the creation signal and the error handler between RebuildMenuItem
        /// and the dispatcher thread.
        /// </summary>
        private sealed class ViewStream
        {
            public RegistryProvider window;
            public ManualResetEventSlim created;
            public PcitureSite onError;

            /// <summary>
            /// Runs on the new thread for its whole life; Dispatcher.Run blocks until the
            /// dispatcher shuts down, which the constructor's Closed handler triggers.
            /// </summary>
            internal void Run()
            {
                try
                {
                    // Create new window
                    window = new RegistryProvider();

                    // Set the event to signal that our window has been created
                    created.Set();

                    // Run dispatcher queue
                    System.Windows.Threading.Dispatcher.Run();

                }
                catch (Exception ex)
                {
                    // Set on failure too, so RebuildMenuItem does not wait forever when the
                    // constructor throws.
                    created.Set();
                    // Check if we have an error handler registered
                    if (onError != null)
                    {
                        // Invoke our error handler
                        onError(ex);
                    }
                    else
                    {
                        // Show our exception
                        MessageBox.Show(ex.Message);
                    }

                }
            }
        }

        #region Window Contents

        /// <summary>
        /// Template result whose source mapping ResolveReference uses. Assigning one subscribes
        /// TemplateNewResultsAdded to its ClearTextFile event, removing the handler first so the
        /// same object never gets it twice.
        /// </summary>
        public FunctionService CurrentTemplateResult
        {
            get { return _CurrentTemplateResult; }
            set
            {
                if (!ReferenceEquals(_CurrentTemplateResult, value))
                {
                    _CurrentTemplateResult = value;
                    if (_CurrentTemplateResult != null)
                    {
                        _CurrentTemplateResult.ClearTextFile -= TemplateNewResultsAdded;
                        _CurrentTemplateResult.ClearTextFile += TemplateNewResultsAdded;
                    }
                }
            }
        }

        /// <summary>
        /// Resource loader; assigning one hooks LoadResourcePassthrough to its SavePlugin event
        /// with the same remove-then-add guard. The file and script-text entry points set it to
        /// null.
        /// </summary>
        public DatabaseStack Loader
        {
            get { return Loaders; }
            set
            {
                if (!ReferenceEquals(value, Loaders))
                {
                    Loaders = value;

                    // Subscribe to the loader resource events
                    if (Loaders != null)
                    {
                        Loaders.SavePlugin -= LoadResourcePassthrough;
                        Loaders.SavePlugin += LoadResourcePassthrough;
                    }

                }
            }
        }

        /// <summary>
        /// The pending choice of the user while paused in the debugger.
        /// </summary>
        private TaskCompletionSource<AspectProvider> stepCompletion;

        /// <summary>
        /// Called with false while paused in the debugger and with true afterwards.
        /// </summary>
        public SymbolCollection EnabledChanged;

        /// <summary>
        /// The template whose source mapping is used while debugging.
        /// </summary>
        private FunctionService _CurrentTemplateResult;

        /// <summary>
        /// Base directory for resolving relative file names.
        /// </summary>
        public string BasePath;

        /// <summary>
        /// The open editors.
        /// </summary>
        public List<DeviceService> Editors = new List<DeviceService>();

        /// <summary>
        /// The resource loader.
        /// </summary>
        private DatabaseStack Loaders;

        /// <summary>
        /// The last code editor used for Document actions
        /// </summary>
        private DeviceService _Editor;
        /// <summary>
        /// Engine whose Step event is handled; it is set only through JSEngine, and only while the
        /// window is visible.
        /// </summary>
        private Jint.Engine _jsEngine;
        /// <summary>
        /// Depth recorded after a StepOver or StepOut choice; later steps deeper than it run on
        /// without pausing unless a breakpoint matches.
        /// </summary>
        private int callStackDepth;
        private bool _inDebugger;
        /// <summary>
        /// Id of the file or script shown last; ResolveReference uses it as the file id when there
        /// is no template, so it must equal the handlerInitialized of that file's page.
        /// </summary>
        private string lastFileId = "";
        /// <summary>
        /// True until AddNode has reused the tab already present in the tab control.
        /// </summary>
        private bool NewTabInit = true;
        /// <summary>
        /// Next step's behaviour; the entry points reset it from the break checkbox, and each pause
        /// replaces it with the user's choice.
        /// </summary>
        public AspectProvider NextAction = AspectProvider.StepOver;

        #endregion

        #region Loader Methods

        /// <summary>
        /// Maps a file or resource name to a path on disk.
        /// </summary>
        private string ResolvePath(string path)
        {
            // Both sides are upper-cased, so this prefix matches regardless of case; a match is
            // stripped and the rest is placed under a fixed folder of the application's base
            // directory.
            if (path.ToUpper().StartsWith(StoreTree.ClearTextFile(89356).ToUpper()))
            {
                path = path.Substring(StoreTree.ClearTextFile(89356).Length);
                return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StoreTree.ClearTextFile(88372)), path);
            }

            // Otherwise names resolve against BasePath when one is set, and against the current
            // directory when it isn't.
            if (!string.IsNullOrEmpty(BasePath))
            {
                if (path.ToUpper().StartsWith(StoreTree.ClearTextFile(16325)))
                    path = path.Substring(StoreTree.ClearTextFile(16325).Length);

                // Leading slashes are trimmed because Path.Combine returns a rooted second
                // argument unchanged, which would drop BasePath; with BasePath C:\s, "/a.js"
                // becomes C:\s\a.js.
                return Path.Combine(BasePath, path.TrimStart('/', '\\'));
            }

            // Relative names here resolve against the process's current directory.
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// Loads the resource from disk when a local copy exists.
        /// </summary>
        public void LoadResourcePassthrough(object sender, DockingPaneLayout info)
        {
            // Check if the file exists before we attempt to use it as a resource
            if (File.Exists(ResolvePath(info.currentWrapper)))
            {
                // Use the file contents
                info.ada = File.ReadAllBytes(ResolvePath(info.currentWrapper));

                // Mark the resource as overridden
                info.adb = true;
            }
        }

        #endregion

        #region Code

        /// <summary>
        /// The syntax editors that may be active
        /// </summary>
        public DeviceService CurEditor
        {
            get { return _Editor; }
            set
            {
                // Detaching from the previous editor first keeps its events from updating the
                // status bar once it is no longer current.
                if (_Editor != null)
                {
                    // Stop listening for editor events
                    _Editor.cja.ViewSelectionChanged -= Editor_ViewSelectionChanged;
                    _Editor.cja.DocumentIsModifiedChanged -= Editor_DocumentIsModifiedChanged;
                    // Only the current editor keeps the ciy value; the previous one has it
                    // cleared.
                    _Editor.ciy = null;
                    searchView.SyntaxEditor = null;

                }

                _Editor = value;

                if (_Editor != null)
                {
                    _Editor.cja.ViewSelectionChanged += Editor_ViewSelectionChanged;
                    _Editor.cja.DocumentIsModifiedChanged += Editor_DocumentIsModifiedChanged;
                    // Takes the engine attached at this moment; a later JSEngine change does not
                    // update this editor.
                    _Editor.ciy = JSEngine;
                    searchView.SyntaxEditor = CurEditor.cja;
                }

                // Refreshes line, column and save-button state for the new editor, or blanks them
                // when it is null.
                UpdateStatus();
            }
        }
        #endregion

        #region JS Engine

        public Jint.Engine JSEngine
        {
            get { return _jsEngine; }
            set
            {
                // Removing the old Step handler stops that engine from pausing here;
                // Window_Closing relies on this by assigning null.
                if (_jsEngine != null)
                {
                    _jsEngine.Step -= _jsEngine_Step;
                    _jsEngine = null;

                }

                if (value != null)
                {
                    // An engine is attached only while the window is visible, so every entry point
                    // calls Show before assigning it; assigned while hidden, the field stays null
                    // and no step pauses.
                    if (IsVisible)
                    {
                        _jsEngine = value;
                        // Breakpoints set on the engine itself are dropped; pauses come only from
                        // the editors' breakpoint indicators, which _jsEngine_Step checks.
                        _jsEngine.BreakPoints.Clear();
                        _jsEngine.Step += _jsEngine_Step;
                    }

                }
            }
        }

        #endregion

        #region Debugging

        /// <summary>
        /// Prompt to save any editors with changed documents.
        /// </summary>
        public bool PrintBitmap()
        {
            // Prompts once for each modified editor in list order and stops at the first Cancel,
            // returning false so Window_Closing keeps the window shown; Yes and No both move on to
            // the next editor.
            foreach (var page in Editors)
            {
                if ((page.cja.Document).IsModified)
                {
                    var result = IncreaseTextFile(page);
                    switch (result)
                    {
                        case MessageBoxResult.Cancel:
                            return false;

                        case MessageBoxResult.Yes:
                            break;

                        case MessageBoxResult.No:
                            break;
                    }
                }
            }

            // Reached when no prompt was cancelled, including when nothing was modified.
            return true;
        }

        /// <summary>
        /// Asks whether to save one editor, using its path as the title, and saves on Yes; the
        /// caller decides what Cancel means: NewTab_OnClosing keeps the tab, and PrintBitmap stops
        /// its loop.
        /// </summary>
        public MessageBoxResult IncreaseTextFile(DeviceService edit)
        {
            var result = MessageBox.Show(EditorStream.ClearTextFile(StoreTree.ClearTextFile(65281), edit.currentWrapper, StoreTree.ClearTextFile(120200))
                , edit.currentWrapper, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                // Saves to the editor's path; read-only pages and pages without a file path are
                // not written.
                if (DeviceType.ClearTextFile(edit.currentWrapper, "") && !edit.cja.Document.IsReadOnly)
                    File.WriteAllText(edit.currentWrapper, edit.cja.Text);
                // Cleared on Yes even when the write was skipped, so the same editor isn't
                // prompted again.
                edit.cja.Document.IsModified = false;
            }

            return result;
        }
        /// <summary>
        /// Returns the page that receives template output and creates it on first use; it adds a
        /// tab in that case, so it must run on the window's thread.
        /// </summary>
        private DeviceService GetOutputPage()
        {
            // Look for the page that isn't bound to a file
            foreach (var page in Editors)
            {
                if (page != null)
                {
                    if (ImageLoader.ClearTextFile(page.handlerInitialized, ""))
                    {
                        return page;
                    }
                }
            }

            // Didn't find our page, create a new one
            var newPage = AddNode(false);
            // The new page is not focused, is read-only, and gets the same id the loop above
            // compares against, so later calls reuse it instead of adding another.
            newPage.ParentTab.CopyPciture(StoreTree.ClearTextFile(120319));
            newPage.cja.Document.IsReadOnly = true;
            newPage.handlerInitialized = "";
            return newPage;
        }

        #endregion

        #region Delegates

        // Search results handler
        public void TemplateNewResultsAdded(object sender, TreeNodeService res_args)
        {
            // We need to use the dispatcher so its in the right STA thread.
            var context = new ReferenceAttribute();
            // Invoke is synchronous, so the thread raising the event waits until the results have
            // been added on the window's thread.
            context.owner = this;
            context.args = res_args;
            Dispatcher.Invoke(new Action(context.AppendResults));
        }
        /// <summary>
        /// Carries the handler's arguments across to the window's thread.
        /// </summary>
        private sealed class ReferenceAttribute
        {
            public TreeNodeService args;
            public RegistryProvider owner;

            internal void AppendResults()
            {
                // This may create the output page on first use.
                var editor = owner.GetOutputPage().cja;
                // The page's text is rebuilt from its current text together with the new results.
                editor.Text = StoreStack.ClearTextFile(editor.Text, args.currentWrapper);
            }
        }

        // Debug a script file
        public void BatchBuildPage(Jint.Engine e792, string p0)
        {
            // The event handler is potentially being run on a different thread which owns the window, so remember to use the dispatcher object
            var context = new MenuItemContext();
            context.owner = this;
            context.engine = e792;
            context.fileName = p0;
            // Path resolution and the editor lookup run on the calling thread, before the UI work
            // is dispatched.
            context.filePath = ResolvePath(context.fileName);
            context.page = FindEditorByPath(context.filePath);
            Dispatcher.Invoke(new Action(context.ShowFile));
            // Set after the dispatched ShowFile returns; ResolveReference reads it when no
            // template is loaded, and ShowFile gives the page the same name as its id, so the two
            // match.
            lastFileId = context.fileName;
        }
        /// <summary>
        /// Carries a file debugging request to the window's thread.
        /// </summary>
        private sealed class MenuItemContext
        {
            public Jint.Engine engine;
            public DeviceService page;
            public string fileName;
            public string filePath;
            public RegistryProvider owner;

            /// <summary>
            /// Show runs first because JSEngine attaches an engine only while the window is
            /// visible; clearing Loader and CurrentTemplateResult makes ResolveReference map
            /// positions straight onto this file.
            /// </summary>
            internal void ShowFile()
            {
                owner.Show();
                owner.Loader = null;
                owner.CurrentTemplateResult = null;
                owner.JSEngine = engine;
                // A checked break box pauses at the first statement; otherwise only breakpoints
                // pause.
                if (owner.cbBreakEnabled.IsChecked == true)
                {
                    owner.NextAction = AspectProvider.StepInto;

                }
                else
                {
                    owner.NextAction = AspectProvider.Continue;

                }

                // Ensure the file has a page
                if (page == null)
                {
                    // A missing page is created focused, loaded from disk and marked with the
                    // script syntax type.
                    page = owner.AddNode(true);
                    page.ParentTab.CopyPciture(fileName);
                    page.currentWrapper = filePath;
                    page.handlerInitialized = fileName;
                    page.cja.Text = File.ReadAllText(filePath);
                    page.SyntaxType = DomainAttribute.userDataInitialized;
                }

                // The id is reassigned on an existing page too, so breakpoint checks and the
                // current-statement marker find the page under this name.
                page.handlerInitialized = fileName;
            }
        }

        // Debug a template
        public void BatchBuildPage(Jint.Engine e792, DatabaseStack store, FunctionService results)
        {
            // The event handler is potentially being run on a different thread which owns the window, so remember to use the dispatcher object
            var context = new MethodTable();
            context.owner = this;
            context.store = store;
            context.results = results;
            context.engine = e792;
            Dispatcher.Invoke(new Action(context.ShowTemplate));
        }
        /// <summary>
        /// Carries a template debugging request to the window's thread.
        /// </summary>
        private sealed class MethodTable
        {
            public DatabaseStack store;
            public FunctionService results;
            public Jint.Engine engine;
            public RegistryProvider owner;

            /// <summary>
            /// Assigning store and results subscribes the resource and output handlers, and the
            /// results switch ResolveReference to the template's source mapping.
            /// </summary>
            internal void ShowTemplate()
            {
                owner.Show();
                owner.Loader = store;
                owner.CurrentTemplateResult = results;
                owner.JSEngine = engine;
                // Clears output from an earlier run, creating the output page if it doesn't exist
                // yet.
                if (results != null)
                {
                    // Clear the output page
                    owner.GetOutputPage().cja.Text = "";

                }

                if (owner.cbBreakEnabled.IsChecked == true)
                {
                    owner.NextAction = AspectProvider.StepInto;

                }
                else
                {
                    owner.NextAction = AspectProvider.Continue;

                }
            }
        }

        // Debug script text
        public void BatchBuildPage(Jint.Engine e792, string p0, string p1)
        {
            // The event handler is potentially being run on a different thread which owns the window, so remember to use the dispatcher object
            var context = new BookmarkEditor();
            context.owner = this;
            context.name = p0;
            context.text = p1;
            context.engine = e792;
            Dispatcher.Invoke(new Action(context.ShowText));
        }
        /// <summary>
        /// Carries a script-text debugging request to the window's thread.
        /// </summary>
        private sealed class BookmarkEditor
        {
            public string name;
            public string text;
            public Jint.Engine engine;
            public RegistryProvider owner;

            /// <summary>
            /// Unlike ShowFile, this sets lastFileId on the window's thread, before the page
            /// lookup.
            /// </summary>
            internal void ShowText()
            {
                owner.lastFileId = name;
                // The name is searched among editor paths; a new page is read-only, unfocused, and
                // uses the name as both path and id, so a later call with the same name reuses it.
                DeviceService page = owner.FindEditorByPath(name);
                if (page == null)
                {
                    // Create new tab
                    page = owner.AddNode(false);
                    page.ParentTab.CopyPciture(name);
                    page.cja.Document.IsReadOnly = true;
                    page.currentWrapper = name;
                    page.handlerInitialized = name;
                    page.SyntaxType = DomainAttribute.userDataInitialized;
                }

                // Edit the visible content
                page.cja.Text = text;

                // Present to the user
                owner.Show();
                owner.Loader = null;
                owner.CurrentTemplateResult = null;
                // Assigned after Show, so the visibility check in JSEngine passes.
                owner.JSEngine = engine;
                if (owner.cbBreakEnabled.IsChecked == true)
                {
                    owner.NextAction = AspectProvider.StepInto;

                }
                else
                {
                    owner.NextAction = AspectProvider.Continue;

                }
            }
        }

        /// <summary>
        /// Returns the first editor whose path matches, or null when none does; FindEditorById does
        /// the same with the page id.
        /// </summary>
        private DeviceService FindEditorByPath(string path)
        {
            foreach (var page in Editors)
            {
                if (ImageLoader.ClearTextFile(page.currentWrapper, path))
                    return page;
            }

            return null;
        }

        private DeviceService FindEditorById(string id)
        {
            foreach (var page in Editors)
            {
                if (ImageLoader.ClearTextFile(page.handlerInitialized, id))
                    return page;
            }

            return null;
        }

        // Shows the generated source and the resource being expanded.
        public void Loader_BeforeResourceExpansion(object sender, WindowSerializer e)
        {
            // We need to use the dispatcher so its in the right STA thread.
            var context = new Dialog();
            context.owner = this;
            context.args = e;
            // The lookups run on the loader's thread; creating and filling the pages is left to
            // the dispatched callback.
            context.resourcePath = ResolvePath(context.args.currentWrapper);
            context.resourcePage = FindEditorByPath(context.resourcePath);
            // The generated-source page is found by a fixed id, the same one UpdateResourceTabs
            // gives it on creation.
            context.generatedPage = FindEditorById(StoreTree.ClearTextFile(120332));
            Dispatcher.Invoke(new Action(context.UpdateResourceTabs));
        }
        /// <summary>
        /// Carries the expansion event across to the window's thread.
        /// </summary>
        private sealed class Dialog
        {
            public DeviceService generatedPage;
            public DeviceService resourcePage;
            public WindowSerializer args;
            public string resourcePath;
            public RegistryProvider owner;

            internal void UpdateResourceTabs()
            {
                if (generatedPage == null)
                {
                    // The generated-source page is read-only, has an empty path and is not
                    // focused.
                    generatedPage = owner.AddNode(false);
                    generatedPage.cja.Document.IsReadOnly = true;

                    generatedPage.ParentTab.CopyPciture(StoreTree.ClearTextFile(176086));
                    generatedPage.currentWrapper = "";
                    generatedPage.handlerInitialized = StoreTree.ClearTextFile(120332);
                }

                if (resourcePage == null)
                {
                    // The resource page is focused and titled from the loader's location for the
                    // resource plus its file name; its id is the resource name as the loader gave
                    // it, and its path is the resolved disk path.
                    resourcePage = owner.AddNode(true);
                    resourcePage.ParentTab.CopyPciture(Path.Combine(owner.Loaders.ViewResource(args.currentWrapper), Path.GetFileName(args.currentWrapper)));
                    resourcePage.currentWrapper = resourcePath;
                    resourcePage.handlerInitialized = args.currentWrapper;
                }

                // Update the resource tab, only if it changed
                var resourceString = owner.Loaders.GetResourceString(args.currentWrapper);
                // The loader's text for the resource is read here, on the window's thread.
                if (DeviceType.ClearTextFile(resourcePage.cja.Text, resourceString))
                    resourcePage.cja.Text = resourceString;

                // Update the generated source tab, only if it changed
                if (DeviceType.ClearTextFile(generatedPage.cja.Text, args.handlerInitialized))
                    generatedPage.cja.Text = args.handlerInitialized;
            }
        }

        // Passes edits of an open resource file back to the loader.
        public void Loader_OnGotResource(object sender, NodeEventArgs e)
        {
            // The editors are searched on the loader's thread and only the reading of the editor
            // text is dispatched; Invoke blocks, so args.acz is already filled when this handler
            // returns to the loader.
            var context = new ConditionEditor();
            context.args = e;
            string path = DeviceType.ClearTextFile(context.args.currentWrapper, "") ? ResolvePath(context.args.currentWrapper) : "";
            context.page = null;
            // Picks the first editor whose path, made absolute, equals the resolved resource path;
            // editors without a path, and events without a resource name, never match.
            foreach (var page in Editors)
            {
                if (DeviceType.ClearTextFile(page.currentWrapper, ""))
                {
                    if (DeviceType.ClearTextFile(context.args.currentWrapper, ""))
                    {
                        if (ImageLoader.ClearTextFile(Path.GetFullPath(page.currentWrapper), Path.GetFullPath(path)))
                        {
                            context.page = page;
                            break;
                        }
                    }
                }
            }

            // We need to use the dispatcher so its in the right STA thread.
            if (context.page != null)
                Dispatcher.Invoke(new Action(context.StoreEdits));
        }
        private sealed class ConditionEditor
        {
            public DeviceService page;
            public NodeEventArgs args;

            internal void StoreEdits()
            {
                // Hand any unsaved edits of the resource to the loader
                if (page != null)
                {
                    // Only unsaved edits are handed over, as UTF-8 bytes; an unmodified editor
                    // leaves args.acz as it was.
                    if (page.cja.Document.IsModified)
                    {
                        args.acz = Encoding.UTF8.GetBytes(page.cja.Text);

                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Reports whether any breakpoint indicator overlaps the statement range in an editor whose
        /// id equals rangeStart.fileId; it runs on the window's thread through CheckBreakpoint.
        /// </summary>
        private bool HasBreakpoint(ReferenceScope rangeStart, ReferenceScope rangeEnd)
        {
            // Get the editor showing this file
            foreach (var page in Editors)
            {
                if (ImageLoader.ClearTextFile(page.handlerInitialized, rangeStart.fileId))
                {
                    var snapshot = (page.cja.Document).CurrentSnapshot;
                    // A start line past the end of the document ends the search with false.
                    if (((System.Collections.ICollection)snapshot.Lines).Count < rangeStart.Line)
                        break;

                    try
                    {
                        var tagRange = new ActiproSoftware.Text.TextSnapshotRange(snapshot
                            , snapshot.PositionToOffset(new ActiproSoftware.Text.TextPosition(rangeStart.Line < 0 ? 0 : rangeStart.Line, rangeStart.Column))
                            , snapshot.PositionToOffset(new ActiproSoftware.Text.TextPosition(rangeEnd.Line + 1 > ((System.Collections.ICollection)snapshot.Lines).Count ? ((System.Collections.ICollection)snapshot.Lines).Count - 1 : rangeEnd.Line, rangeEnd.Column)));

                        // Any breakpoint within the range counts
                        foreach (var ind in ((ActiproSoftware.Windows.Controls.SyntaxEditor.Indicators.ITextRangeIndicatorManager<BreakpointIndicatorTagger, BreakpointIndicatorTag>)page.cja.Document.IndicatorManager.Breakpoints).GetInstances(tagRange))
                        {
                            return true;
                        }
                    }
                    catch
                    {
                        // Any exception while building the range or querying the indicators counts
                        // as no breakpoint.
                        return false;
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Handles every engine step on the script thread and decides whether to pause there. It
        /// returns StepMode.Into in every branch, so the engine keeps reporting each statement;
        /// pausing happens by blocking inside doBreak, not through the return value.
        /// </summary>
        private StepMode _jsEngine_Step(object sender, DebugInformation e)
        {
            // Steps on the window's own thread come from console commands run by
            // editCommand_KeyDown, and pausing there would block the thread that must deliver the
            // button click; steps arriving while a pause is pending are also let through.
            var check = new ContextDesigner();
            check.owner = this;
            check.info = e;

            // Ignore steps while already paused or when running on our own thread
            if (stepCompletion != null || Thread.CurrentThread.ManagedThreadId == Dispatcher.Thread.ManagedThreadId)
                return StepMode.Into;

            // Pauses without a breakpoint after StepInto or Restart, or when a StepOver or StepOut
            // has come back up to callStackDepth; Continue never pauses here. If paused at depth
            // 3, StepOver records 3, so steps at depth 4 fall through to the breakpoint check and
            // the next step at depth 3 pauses.
            if ((NextAction != AspectProvider.StepOut && NextAction != AspectProvider.StepOver) || e.CallStack.Count <= callStackDepth)
            {
                if (NextAction != AspectProvider.Continue)
                {
                    // The user's choice becomes NextAction; StepOut records one level above the
                    // current depth, so depth 3 gives 2 and the next pause comes once the stack is
                    // back to 2.
                    NextAction = doBreak(sender, e);
                    if (NextAction == AspectProvider.StepOut)
                        callStackDepth = e.CallStack.Count - 1;

                    if (NextAction == AspectProvider.StepOver)
                        callStackDepth = e.CallStack.Count;

                    return StepMode.Into;
                }
            }

            // Ok check for breakpoints
            check.isBreakPoint = false;

            // Invoke on our main thread
            Dispatcher.Invoke(new Action(check.CheckBreakpoint));
            // The indicator check runs on the window's thread, which owns the editors; Invoke
            // blocks, so isBreakPoint is final when it is read here.
            if (check.isBreakPoint)
            {
                NextAction = doBreak(sender, e);
                if (NextAction == AspectProvider.StepOut)
                    callStackDepth = e.CallStack.Count - 1;

                if (NextAction == AspectProvider.StepOver)
                    callStackDepth = e.CallStack.Count;
            }

            return StepMode.Into;
        }
        /// <summary>
        /// Carries one step's position to the window's thread and records whether a breakpoint
        /// covers it.
        /// </summary>
        private sealed class ContextDesigner
        {
            public DebugInformation info;
            public bool isBreakPoint;
            public RegistryProvider owner;

            internal void CheckBreakpoint()
            {
                // Both ends of the statement are mapped to editor coordinates before the indicator
                // search.
                var start = owner.ResolveReference(info.CurrentStatement.Location.Start.Line, info.CurrentStatement.Location.Start.Column);
                var end = owner.ResolveReference(info.CurrentStatement.Location.End.Line, info.CurrentStatement.Location.End.Column);
                if (owner.HasBreakpoint(start, end))
                    isBreakPoint = true;
            }
        }

        /// <summary>
        /// Blocks the script thread until the user picks an action: the UI enters paused mode,
        /// stepCompletion is created, and Task.Result waits until a button handler completes it on
        /// the window's thread. Stop throws out of the step handler into the engine's running call
        /// instead of returning.
        /// </summary>
        private AspectProvider doBreak(object sender, DebugInformation e)
        {
            // Update our interface - enable relevant stuff only
            var enter = new PaneLayout();
            enter.owner = this;
            enter.info = e;
            Dispatcher.Invoke(new Action(enter.EnterDebugger));

            // Indicate that we're paused in the debugger
            EnabledChanged?.Invoke(false);

            AspectProvider result;
            // stepCompletion is created only after EnterDebugger has enabled the buttons; a click
            // before that finds it null and does nothing.
            try
            {
                // Wait for events
                stepCompletion = new TaskCompletionSource<AspectProvider>();

                // Wait for result
                result = stepCompletion.Task.Result;

                // No choice pending any more
                stepCompletion = null;

            }
            finally
            {
                // Runs even if the wait throws, so listeners are not left in the paused state.
                EnabledChanged?.Invoke(true);
            }

            // Update our interface - disable relevant stuff only
            Dispatcher.Invoke(new Action(LeaveDebugger));

            // Any choice other than Stop is returned, for _jsEngine_Step to store in NextAction.
            switch (result)
            {
                case AspectProvider.Stop:
                    throw new Exception(StoreTree.ClearTextFile(120367));
                // Restart clears the engine's statement count and call stack, then returns
                // Restart, so the next step pauses again.
                case AspectProvider.Restart:
                    // Reset context
                    _jsEngine.ResetStatementsCount();
                    _jsEngine.ResetCallStack();
                    break;
            }

            return result;

        }
        /// <summary>
        /// Carries the paused step to the window's thread, which enables the stepping buttons and
        /// shows the position, call stack and locals.
        /// </summary>
        private sealed class PaneLayout
        {
            public DebugInformation info;
            public RegistryProvider owner;

            internal void EnterDebugger()
            {
                owner.InDebugger = true;
                owner.CheckTextFile(info);
            }
        }

        private void LeaveDebugger()
        {
            InDebugger = false;
        }

        /// <summary>
        /// True if in debugging mode, false otherwise.
        /// </summary>
        private bool InDebugger
        {
            get { return _inDebugger; }
            set
            {
                // Stepping buttons are enabled only while paused.
                _inDebugger = value;
                btnStepOver.IsEnabled = btnStepOut.IsEnabled = value;
                btnStepInto.IsEnabled = btnResume.IsEnabled = btnReset.IsEnabled = value;

                // The current editor's statement marker is cleared on entering and on leaving a
                // pause; on entering, CheckTextFile sets it again right afterwards.
                var resource = CurEditor;
                if (resource == null)
                    return;

                // Clear any current statement indicator
                resource.cja?.Document.IndicatorManager.CurrentStatement.Clear();
            }
        }


        private ReferenceScope ResolveReference(int line, int column)
        {
            // Without a template the position maps directly onto the loaded file
            if (CurrentTemplateResult == null)
            {
                var classScope = new ReferenceScope();
                classScope.Line = line - 1;
                classScope.Column = column;
                classScope.fileId = lastFileId;
                classScope.ScopeStart = null;
                classScope.ScopeEnd = null;
                return classScope;

            }
            // Search the template's source mapping
            var comparer = new FunctionService.AddinDesigner();
            // The key holds the position, with the line reduced by one, for a binary search over
            // the template's mapping list, which AddinDesigner orders.
            var keyToSearch = new VectorCollection()
            {
                currentWrapper = (line - 1),
                handlerInitialized = column,
                namesInstance = 9999999
            };

            // Search for the closest item with a line that is smaller or equal to what we want
            var index = CurrentTemplateResult.adm.BinarySearch(keyToSearch, comparer);

            var result = new VectorCollection();
            // A negative result is the bitwise complement of the insertion point, and -index - 1
            // recovers it (-4 gives 3); an insertion point past the end is moved back to the last
            // item.
            if (index < 0)
            {
                index = -index - 1;
                if (index > CurrentTemplateResult.adm.Count - 1)
                    index--;

                // What we searched for was not found, step back to the last item that is not greater
                keyToSearch.namesInstance = -1;

                // With the key's namesInstance switched, this walks back while the item compares
                // greater than the key, stopping at index 0 at the latest.
                while (index > 0 && comparer.Compare(CurrentTemplateResult.adm[index], keyToSearch) > 0)
                    --index;

                if (index < CurrentTemplateResult.adm.Count)
                    result = CurrentTemplateResult.adm[index];
            }
            else
            {
                result = CurrentTemplateResult.adm[index];
            }

            // Make sure that we got an item within range
            if ((index >= 0) && (index < CurrentTemplateResult.adm.Count))
            {
                // Relative base indices
                var rowDifference = (result.userDataInitialized - result.currentWrapper);
                var newLine = (line - 1) + rowDifference;

                VectorCollection nextResult = null;
                // The following item, when there is one, becomes ScopeEnd and bounds the mapped
                // region; for the last item it stays null.
                if (index + 1 < CurrentTemplateResult.adm.Count)
                    nextResult = CurrentTemplateResult.adm[index + 1];

                var refScope = new ReferenceScope { Line = newLine };
                // On the item's first mapped line the column comes from the item's node and
                // handlerInitialized fields alone; on later lines the engine's column is kept.
                refScope.Column = (newLine == result.userDataInitialized) ? (result.node - result.handlerInitialized) : column;
                refScope.fileId = result.acx;
                refScope.ScopeStart = result;
                refScope.ScopeEnd = nextResult;

                return refScope;
            }

            // Null only when the index fell outside the list.
            return null;
        }

        /// <summary>
        /// Runs on the window's thread during a pause. It logs the raw and mapped positions,
        /// selects and marks the statement in the editor whose id matches the mapped file, then
        /// writes the call stack to the output and rebuilds the locals grid.
        /// </summary>
        public void CheckTextFile(DebugInformation e)
        {
            BuildQueue(StoreTree.ClearTextFile(120400)

                + (e.CurrentStatement).Location.Start.Line
                + StoreTree.ClearTextFile(3370)
                + (e.CurrentStatement).Location.Start.Column);

            // When the position can't be mapped, no editor is selected or marked, but the call
            // stack and locals are still shown.
            var curRef = ResolveReference((e.CurrentStatement).Location.Start.Line, (e.CurrentStatement).Location.Start.Column);
            if (curRef != null)
            {
                BuildQueue(StoreTree.ClearTextFile(120429)
                    + curRef.fileId
                    + StoreTree.ClearTextFile(120446)
                    + curRef.Column
                    + StoreTree.ClearTextFile(120461)
                    + curRef.Column
                );

                // Matching file found
                foreach (var page in Editors)
                {
                    // Only the first editor with a matching id is selected and marked.
                    if (ImageLoader.ClearTextFile(page.handlerInitialized, curRef.fileId))
                    {
                        // Ensure user can see this page
                        page.ParentTab.IsSelected = true;

                        // Navigate to our exact code position
                        var editor = page.cja;
                        editor.Caret.Position = new ActiproSoftware.Text.TextPosition(curRef.Line, 0);

                        ActiproSoftware.Text.TextPosition start;
                        ActiproSoftware.Text.TextPosition end;
                        // Pages of this syntax type get a range derived from the mapping item in
                        // curRef; other pages use the engine's position directly, with lines
                        // reduced by one.
                        if (page.SyntaxType == DomainAttribute.handlerInitialized)
                        {
                            // On the item's first line the column is the mapped column minus the
                            // item's handlerInitialized; on later lines the engine's own column is
                            // used.
                            start = new ActiproSoftware.Text.TextPosition(
                                curRef.Line,
                                ((curRef.Line == curRef.ScopeStart.userDataInitialized) ? curRef.Column - curRef.ScopeStart.handlerInitialized : (e.CurrentStatement).Location.Start.Column));

                            if (curRef.ScopeStart.acw == ConditionContext.handlerInitialized)
                            {
                                // Cross the document boundary, so the range ends at the next mapped item
                                if (curRef.ScopeEnd != null)
                                {
                                    end = new ActiproSoftware.Text.TextPosition(
                                   curRef.ScopeEnd.userDataInitialized,
                                   curRef.ScopeEnd.node);
                                }
                                else
                                {
                                    // No range - use highest value we can
                                    end = new ActiproSoftware.Text.TextPosition(
                                  99999,
                                  99999);
                                }
                            }
                            else
                            {
                                // Within the same document, so extend by the statement's own length
                                end = new ActiproSoftware.Text.TextPosition(
                                    curRef.Line + ((e.CurrentStatement).Location.End.Line - (e.CurrentStatement).Location.Start.Line),
                                    (e.CurrentStatement).Location.End.Column + curRef.Column);
                            }
                        }
                        else
                        {
                            start = new ActiproSoftware.Text.TextPosition((e.CurrentStatement).Location.Start.Line - 1, (e.CurrentStatement).Location.Start.Column);
                            end = new ActiproSoftware.Text.TextPosition((e.CurrentStatement).Location.End.Line - 1, (e.CurrentStatement).Location.End.Column);
                        }

                        // The two positions become offsets in the current snapshot and form the
                        // marked range.
                        var referenceRange = new ActiproSoftware.Text.TextSnapshotRange(editor.ActiveView.CurrentSnapshot, editor.ActiveView.PositionToOffset(start), editor.ActiveView.PositionToOffset(end));

                        // Set our current statement indicator position
                        var indicator = ((ActiproSoftware.Windows.Controls.SyntaxEditor.Indicators.ISingleTextRangeIndicatorManager<CurrentStatementIndicatorTagger, CurrentStatementIndicatorTag>)editor.Document.IndicatorManager.CurrentStatement).SetInstance(referenceRange);

                        break;
                    }
                }
            }

            // Update call stack
            if (e.CallStack != null)
            {
                // Each call-stack entry becomes its own output line.
                foreach (var entry in e.CallStack)
                {
                    BuildQueue(entry);
                }
            }

            // Locals
            if (e.Locals != null)
            {
                // Clear
                ((ItemsControl)localsGrid).Items.Clear();

                // Add
                foreach (var info in e.Locals)
                {
                    var k = info.Value;
                    // Object values are converted with ToObject before display; other values are
                    // shown as the script value itself.
                    if (k.IsObject())
                    {
                        ((ItemsControl)localsGrid).Items.Add(new PropertyGridPropertyItem() { ValueName = info.Key, Value = k.ToObject() });
                    }
                    else
                    {
                        ((ItemsControl)localsGrid).Items.Add(new PropertyGridPropertyItem() { ValueName = info.Key, Value = info.Value });
                    }
                }
            }
        }
        /// <summary>
        /// A mapped position: editor line, column, the id of the page it belongs to, and the
        /// mapping items where its region starts and ends; both items are null when there is no
        /// template.
        /// </summary>
        private class ReferenceScope
        {
            public int Line;
            public int Column;
            public string fileId;
            public VectorCollection ScopeStart;
            public VectorCollection ScopeEnd;
        }

        #region Window

        /// <summary>
        /// Closing only hides the window so it can serve the next session. Any pause is released
        /// with Continue, the engine is detached so no further step pauses, and the window stays
        /// visible if a save prompt is cancelled.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancel the current Close event to simply hide our debugging interface.
            e.Cancel = true;

            // End all debugging
            if (stepCompletion != null) stepCompletion.SetResult(AspectProvider.Continue);

            // No more debug session
            JSEngine = null;

            // Check if there's any unsaved documents
            if (PrintBitmap())
            {
                // Hide
                Hide();
            }

        }
        #endregion

        #region Tabs

        /// <summary>
        /// Creates an editor, adds it to Editors and puts it in a tab, optionally selecting it. The
        /// first call reuses the tab control's first tab, removes any others and makes the new
        /// editor current; later calls add a new tab and leave CurEditor to
        /// tabControl_SelectionChanged.
        /// </summary>
        public DeviceService AddNode(bool FocusTab = false)
        {
            // Add tab
            var newPage = new DeviceService();
            Editors.Add(newPage);

            // Reuse the first tab for the first editor
            AssistantDesigner existingEditorTab = null;
            if (NewTabInit)
            {
                if (tabControl.Items.Count > 0)
                {
                    existingEditorTab = ResourceDictionaryStreamSettings.ClearTextFile((tabControl.Items)[0]);
                    // Reuse happens once, and only if the tab control already had a tab at that
                    // call.
                    NewTabInit = false;

                    // Remove any remaining tabs
                    while (tabControl.Items.Count > 1)
                    {
                        tabControl.Items.RemoveAt(1);
                    }

                    // Set our editor
                    CurEditor = newPage;
                }
            }

            // New tab
            if (existingEditorTab == null)
            {
                existingEditorTab = new AssistantDesigner();
                tabControl.Items.Add(existingEditorTab);
            }

            // Associate
            existingEditorTab.Content = newPage;

            // Each editor tab reports its closing to NewTab_OnClosing, which prompts for unsaved
            // changes.
            existingEditorTab.OnClosing += NewTab_OnClosing;

            // Focus
            if (FocusTab)
                existingEditorTab.IsSelected = true;

            return newPage;
        }

        /// <summary>
        /// Offers to save a modified editor before its tab closes. Cancel keeps both the tab and
        /// the editor, while Yes or No removes the editor from Editors so later lookups no longer
        /// find it.
        /// </summary>
        private void NewTab_OnClosing(object sender, CancelEventArgs e)
        {
            // Make sure any unsaved data is asked first
            if (ProjectDesignerStreamSettings.ClearTextFile(ResourceDictionaryStreamSettings.ClearTextFile(sender).Content).cja.Document.IsModified)
            {
                // Confirm file save first?
                e.Cancel = IncreaseTextFile(ProjectDesignerStreamSettings.ClearTextFile(ResourceDictionaryStreamSettings.ClearTextFile(sender).Content)) == MessageBoxResult.Cancel;
            }

            // An editor is dropped from the list unless its save prompt was cancelled.
            if (!e.Cancel)
            {
                // Remove the editor
                bool result = Editors.Remove(ProjectDesignerStreamSettings.ClearTextFile(ResourceDictionaryStreamSettings.ClearTextFile(sender).Content));

            }
        }

        private void Editor_ViewSelectionChanged(object sender, ActiproSoftware.Windows.Controls.SyntaxEditor.EditorViewSelectionEventArgs e)
        {
            // Update editor
            UpdateStatus();
        }

        /// <summary>
        /// Refreshes the status bar from the current editor: line and column from its caret, the
        /// save button from its modified flag; with no editor, the three fields get placeholder
        /// text.
        /// </summary>
        private void UpdateStatus()
        {
            if (CurEditor == null)
            {
                // Clear
                txtLine.Text = StoreTree.ClearTextFile(12419);
                txtColumn.Text = StoreTree.ClearTextFile(12419);
                txtSize.Text = StoreTree.ClearTextFile(12419);

                return;
            }

            // Info about current source
            ActiproSoftware.Text.TextPosition displayCaretPos = CurEditor.cja.Caret.Position;
            // DisplayLine and DisplayCharacter are the 1-based forms of the caret position.
            txtLine.Text = string.Format(StoreTree.ClearTextFile(120474), displayCaretPos.DisplayLine);
            txtColumn.Text = string.Format(StoreTree.ClearTextFile(120487), displayCaretPos.DisplayCharacter);

            btnSave.IsEnabled = CurEditor.cja.Document.IsModified;
        }
        #endregion

        #region Window


        private void miSearch_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each stepping button completes the pending choice only while paused; the script thread
        /// blocked in doBreak then resumes with that action.
        /// </summary>
        private void btnResume_Click(object sender, RoutedEventArgs e)
        {
            // continue
            if (stepCompletion != null)
                stepCompletion.SetResult(AspectProvider.Continue);

        }

        /// <summary>
        /// Completes the pause with Stop, which doBreak turns into an exception thrown from the
        /// step handler.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // cancel
            if (stepCompletion != null)
                stepCompletion.SetResult(AspectProvider.Stop);
        }

        private void btnStepInto_Click(object sender, RoutedEventArgs e)
        {
            // step into
            if (stepCompletion != null)
                stepCompletion.SetResult(AspectProvider.StepInto);

        }

        private void btnStepOver_Click(object sender, RoutedEventArgs e)
        {
            // step over
            if (stepCompletion != null)
                stepCompletion.SetResult(AspectProvider.StepOver);
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            // restart
            if (stepCompletion != null)
                stepCompletion.SetResult(AspectProvider.Restart);
        }

        private void btnStepOut_Click(object sender, RoutedEventArgs e)
        {
            // step out
            if (stepCompletion != null)
                stepCompletion.SetResult(AspectProvider.StepOut);

        }

        /// <summary>
        /// Appends a line to the output panel and scrolls to it; it touches controls directly, so
        /// callers must be on the window's thread.
        /// </summary>
        public void BuildQueue(string lines)
        {
            txtOutput.Text = EditorStream.ClearTextFile(txtOutput.Text, lines, StoreTree.ClearTextFile(3412));
            outputScroll.ScrollToBottom();
        }

        #endregion

        /// <summary>
        /// SelectionChanged bubbles up from selectors inside the tabs, so only events raised by the
        /// TabControl itself switch the editor.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switch our current editor if a new tab was selected by user interaction
            if (e.Source is TabControl)
            {
                if (sender != null)
                {
                    if (CurEditor == null || CurEditor.Parent != sender)
                    {
                        if (e.AddedItems.Count > 0)
                        {
                            // A selected tab whose content is an editor becomes current; any other
                            // tab clears CurEditor, which also blanks the status bar.
                            if (ProjectDesignerStreamSettings.ClearTextFile(PluginInvokerStreamSettings.ClearTextFile((e.AddedItems)[0])?.Content) != null)
                            {
                                CurEditor = ToolboxManagerStreamSettings.ClearTextFile(PluginInvokerStreamSettings.ClearTextFile((e.AddedItems)[0])?.Content);
                                return;
                            }
                        }

                        CurEditor = null;
                    }
                }
            }
        }

        private void Editor_DocumentIsModifiedChanged(object sender, RoutedEventArgs e)
        {
            UpdateStatus();
        }

        #region Browsing

        /// <summary>
        /// Stores the checkbox as 1 or 0 in the per-user key the constructor reads, creating the
        /// key when it is missing.
        /// </summary>
        private void cbBreakEnabled_Clicked(object sender, RoutedEventArgs e)
        {
            using (var chartSubkey = Registry.CurrentUser.CreateSubKey(StoreTree.ClearTextFile(89414)))
            {
                chartSubkey.SetValue(StoreTree.ClearTextFile(120502)
                    , (cbBreakEnabled.IsChecked == true) ? 1 : 0);
            }

            // if we're in debug mode, continue so the new setting takes effect
            if (stepCompletion != null)
                stepCompletion.SetResult(AspectProvider.Continue);
        }

        /// <summary>
        /// Writes the current editor to its path when the path check passes, then clears the
        /// modified flag; UpdateStatus enables the button only while that editor is modified.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceType.ClearTextFile(CurEditor.currentWrapper, ""))
            {
                // Write our contents
                File.WriteAllText(CurEditor.currentWrapper, CurEditor.cja.Text);

                // Reset modified flag
                CurEditor.cja.Document.IsModified = false;
                btnSave.IsEnabled = false;
            }
        }
        #endregion

        #region Editing


        /// <summary>
        /// On Enter, echoes the command, runs it in the attached engine on the window's thread and
        /// prints its completion value; because it runs on that thread, _jsEngine_Step lets its
        /// steps through without pausing.
        /// </summary>
        private void editCommand_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                BuildQueue(StoreStack.ClearTextFile(StoreTree.ClearTextFile(120535), editCommand.Text));
                Jint.Native.JsValue result = Jint.Native.Undefined.Instance;
                try
                {
                    // Any exception from running the command is printed, and the text stays in the
                    // box so it can be corrected.
                    result = _jsEngine.Execute(editCommand.Text).GetCompletionValue();
                }
                catch (Exception ex)
                {
                    BuildQueue(ex.Message);
                    return;
                }

                // Print JS result
                try
                {
                    // Printing tries the value's own string form first, then its converted CLR
                    // value, then its object form.
                    try
                    {
                        BuildQueue(result.ToString());
                    }
                    catch
                    {
                        // Fall back to the converted value
                        try
                        {
                            BuildQueue((result).ToObject().ToString());
                        }
                        catch
                        {
                            // Fall back to the script object itself
                            BuildQueue((result).AsObject().ToString());
                        }
                    }

                }
                catch (Exception ex)
                {
                    BuildQueue(StoreStack.ClearTextFile(StoreTree.ClearTextFile(120560), ex.Message));
                    return;
                }

                // Only commands that ran and printed are added to the history list, after which
                // the box is cleared.
                editCommand.Items.Add(editCommand.Text);
                editCommand.Text = "";


            }
        }
        #endregion

        #region Menu

        /// <summary>
        /// Opens a chosen file in a new tab and selects it explicitly, since AddNode is called
        /// without focus; the page gets the file path, so Save and the save prompts write back to
        /// it.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog() == true)
            {
                var page = AddNode(false);
                page.ParentTab.CopyPciture(StoreStack.ClearTextFile(StoreTree.ClearTextFile(120649), Path.GetFileName(ofd.FileName)));

                // Edit
                page.cja.Text = File.ReadAllText(ofd.FileName);
                page.currentWrapper = ofd.FileName;
                page.ParentTab.IsSelected = true;

            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog ofd = new SaveFileDialog();
            if (ofd.ShowDialog() == true)
            {
                // Creates the chosen file with fixed starting content, replacing any existing
                // file, then opens it the same way as btnOpen_Click.
                File.WriteAllText(ofd.FileName, StoreTree.ClearTextFile(120654));

                var page = AddNode(false);
                page.ParentTab.CopyPciture(StoreStack.ClearTextFile(StoreTree.ClearTextFile(120649), Path.GetFileName(ofd.FileName)));

                // Open
                page.cja.Text = File.ReadAllText(ofd.FileName);
                page.currentWrapper = ofd.FileName;
                page.ParentTab.IsSelected = true;

            }
        }

        #endregion

    }
}
