/*
 * Hosts a step debugger window for a Jint JavaScript engine, running on its own STA thread with
 * its own dispatcher, plus a tab set of script editors kept in cjg. One ClearTemplate overload
 * attaches an engine, opens or refreshes the source tab and sets the starting step mode in cjl.
 * From then on the engine thread calls _jsEngine_Step for each statement. When a break is due,
 * doBreak shows the statement on the UI thread, then blocks the engine thread on breakResult until
 * a toolbar button, the break checkbox or window closing completes it with the next SelectionSite.
 * When a ComponentDesigner result is attached, MapPosition translates engine positions back to
 * template sources through its adm list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using Microsoft.Win32;
using Jint;
using Jint.Native;
using Jint.Runtime.Debugger;

namespace IxdaRex
{
    public partial class MemoryLoader : Window
    {
        //====================================================================
        // Data Members.

        private TaskCompletionSource<SelectionSite> breakResult;

        /// <summary>
        /// Optional host callback, called with false just before the engine thread blocks in
        /// doBreak and with true after it resumes; the true call sits in a finally, so it also runs
        /// if the wait throws.
        /// </summary>
        public FileContext cjd;

        /// <summary>
        /// When non-null, MapPosition translates engine positions through this result's adm list;
        /// when null, engine positions are used unchanged against currentSourceName.
        /// </summary>
        private ComponentDesigner currentTemplateResult;

        private ComponentFactory loader;

        /// <summary>
        /// Every editor made by ReducePlugin is added here, and NewTab_OnClosing removes it.
        /// Lookups by file path (keywordsList) or source name (pathHandle) scan this list in order
        /// and take the first match.
        /// </summary>
        public List<VectorContext> cjg = new List<VectorContext>();

        /// <summary>
        /// When non-empty, ResolvePath combines relative names with this directory instead of the
        /// working directory.
        /// </summary>
        public string cjh;

        private VectorContext curEditor;

        private Engine jsEngine;

        /// <summary>
        /// Call stack depth saved after a step over or step out. While cjl holds one of those two
        /// modes, _jsEngine_Step only breaks again once the stack is no deeper than this value.
        /// </summary>
        private int stepCallDepth;

        private bool inDebugger;

        /// <summary>
        /// Cleared by the first ReducePlugin call that finds an existing tab, which is reused
        /// instead of adding a new one.
        /// </summary>
        private bool reuseFirstTab = true;

        /// <summary>
        /// Current step mode read by _jsEngine_Step. It starts as pathHandle (step over) with
        /// stepCallDepth at 0.
        /// </summary>
        public SelectionSite cjl = SelectionSite.pathHandle;

        /// <summary>
        /// Source name that MapPosition puts in its tokens when no template result is attached.
        /// </summary>
        private string currentSourceName = "";

        //====================================================================
        // Constructor/Initialization.

        public MemoryLoader()
        {
            // Must run first, because the registry read below overwrites the checkbox that this
            // call creates.
            InitializeComponent();
            // Restores the saved checkbox state from the current user's registry. A missing key
            // leaves the checkbox unchanged, a missing value falls back to the checkbox's current
            // state, and any read or cast error is swallowed.
            using (RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ImageStream.ReduceMethod(89414), true))
                if (key1 != null)
                    try { this.cbBreakEnabled.IsChecked = ((int)key1.GetValue(ImageStream.ReduceMethod(120488), this.cbBreakEnabled.IsChecked.Value ? 1 : 0)) != 0; }
                    catch { }

            // With breaking disabled, the window starts minimized.
            if (!this.cbBreakEnabled.IsChecked.Value)
                this.WindowState = WindowState.Minimized;

            // The window's dispatcher runs on the thread made by SplitClient, so shutting it down
            // on close lets Dispatcher.Run return and that thread end.
            this.Closed += delegate { this.Dispatcher.InvokeShutdown(); };
            // Exceptions on the UI thread are shown in a message box and marked handled, so the
            // dispatcher loop keeps running.
            this.Dispatcher.UnhandledException += delegate (object sender, DispatcherUnhandledExceptionEventArgs args)
            {
                MessageBoxResult res = MessageBox.Show(args.Exception.Message);
                args.Handled = true;
            };
        }

        //====================================================================
        // Public Properties.

        public ComponentDesigner CurrentTemplateResult
        {
            get { return this.currentTemplateResult; }
            set
            {
                if (this.currentTemplateResult != value)
                {
                    this.currentTemplateResult = value;
                    if (this.currentTemplateResult != null)
                    {
                        // Removing before adding keeps a single subscription when the same object
                        // is assigned again after being replaced.
                        this.currentTemplateResult.ReduceMethod -= new EventHandler<ClientLayout>(TemplateNewResultsAdded);
                        this.currentTemplateResult.ReduceMethod += new EventHandler<ClientLayout>(TemplateNewResultsAdded);
                    }
                }
            }
        }

        public ComponentFactory Loader
        {
            get { return this.loader; }
            set
            {
                if (value != this.loader)
                {
                    this.loader = value;
                    if (this.loader != null)
                    {
                        // Remove-then-add keeps the passthrough handler subscribed at most once
                        // per loader.
                        this.loader.UnregisterView -= new EventHandler<TextFileToken>(LoadResourcePassthrough);
                        this.loader.UnregisterView += new EventHandler<TextFileToken>(LoadResourcePassthrough);
                    }
                }
            }
        }

        public VectorContext CurEditor
        {
            get { return this.curEditor; }
            set
            {
                // Handlers, the engine reference and the search view binding move from the
                // outgoing editor to the new one. The status bar refresh runs in every case and
                // shows placeholders when the value is null.
                if (this.curEditor != null)
                {
                    this.curEditor.cja.ViewSelectionChanged -= new EventHandler<EditorViewSelectionEventArgs>(this.Editor_ViewSelectionChanged);
                    this.curEditor.cja.DocumentIsModifiedChanged -= new RoutedEventHandler(this.Editor_DocumentIsModifiedChanged);
                    this.curEditor.ciy = null;
                    this.searchView.SyntaxEditor = null;
                }

                this.curEditor = value;

                if (this.curEditor != null)
                {
                    this.curEditor.cja.ViewSelectionChanged += new EventHandler<EditorViewSelectionEventArgs>(this.Editor_ViewSelectionChanged);
                    this.curEditor.cja.DocumentIsModifiedChanged += new RoutedEventHandler(this.Editor_DocumentIsModifiedChanged);
                    this.curEditor.ciy = this.JSEngine;
                    this.searchView.SyntaxEditor = this.CurEditor.cja;
                }

                this.UpdateStatusBar();
            }
        }

        public Engine JSEngine
        {
            get { return this.jsEngine; }
            set
            {
                // Any previous engine is always detached first. A new engine is attached only
                // while the window is visible; otherwise the field stays null and no steps reach
                // this window.
                if (this.jsEngine != null)
                {
                    this.jsEngine.Step -= new Engine.DebugStepDelegate(this._jsEngine_Step);
                    this.jsEngine = null;
                }

                if (value != null)
                {
                    // Only set a new engine if this is visible.
                    if (this.IsVisible)
                    {
                        this.jsEngine = value;
                        // The engine's own breakpoint list is emptied because breakpoints are
                        // taken from the editors' indicators in HasBreakpoint.
                        this.jsEngine.BreakPoints.Clear();
                        this.jsEngine.Step += new Engine.DebugStepDelegate(this._jsEngine_Step);
                    }
                }
            }
        }

        //====================================================================
        // Event Handlers/Callbacks.

        private string ResolvePath(string name)
        {
            // Names with this prefix (compared case-insensitively) are resolved under a folder
            // next to the application's base directory.
            if (name.ToUpper().StartsWith(ImageStream.ReduceMethod(89356).ToUpper()))
            {
                name = name.Substring(ImageStream.ReduceMethod(89356).Length);
                return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ImageStream.ReduceMethod(88372)), name);
            }
            else if (!string.IsNullOrEmpty(this.cjh))
            {
                if (name.ToUpper().StartsWith(ImageStream.ReduceMethod(16325)))
                    name = name.Substring(ImageStream.ReduceMethod(16325).Length);
                // Leading slashes are trimmed because Path.Combine returns the second argument
                // unchanged when it is rooted, which would bypass cjh.
                var relative = name.TrimStart('/', '\\');
                return Path.Combine(this.cjh, relative);
            }

            // Without a prefix or a cjh base, the name is resolved against the current working
            // directory.
            return Path.GetFullPath(name);
        }


        /// <summary>
        /// Handler for the loader's UnregisterView event. When the name resolves to an existing
        /// file, the file's bytes go into ada and adb is set to true; otherwise the token is left
        /// untouched.
        /// </summary>
        public void LoadResourcePassthrough(object sender, TextFileToken e)
        {
            if (File.Exists(this.ResolvePath(e.keywordsList)))
            {
                e.ada = File.ReadAllBytes(this.ResolvePath(e.keywordsList));
                e.adb = true;
            }
        }

        /// <summary>
        /// Asks about each modified editor in turn through LoadPackage. Yes and No both move on to
        /// the next editor, while Cancel stops at once and returns false, which keeps
        /// Window_Closing from hiding the window.
        /// </summary>
        public bool UpdateMemory()
        {
            foreach (var item in this.cjg)
            {
                if (item.cja.Document.IsModified)
                {
                    switch (this.LoadPackage(item))
                    {
                        case MessageBoxResult.Yes:
                            break;
                        case MessageBoxResult.Cancel:
                            return false;
                    }
                }

            }
            return true;
        }

        public MessageBoxResult LoadPackage(VectorContext editor)
        {
            // Yes/No/Cancel prompt titled with the editor's file path. Only Yes writes and clears
            // the modified flag; No and Cancel leave both the file and the flag as they are.
            MessageBoxResult ExitRe = MessageBox.Show(ConnectionConverter.ReduceMethod(ImageStream.ReduceMethod(65281), editor.keywordsList, ImageStream.ReduceMethod(120186)), editor.keywordsList, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
            if (ExitRe == MessageBoxResult.Yes)
            {
                // Read-only pages and pages without a file path are not written.
                if (!string.IsNullOrEmpty(editor.keywordsList) && !editor.cja.Document.IsReadOnly)
                    File.WriteAllText(editor.keywordsList, editor.cja.Text);
                // The flag is cleared even when nothing was written (read-only or pathless
                // editors), so those editors are not asked about again.
                editor.cja.Document.IsModified = false;
            }
            return ExitRe;
        }

        private VectorContext GetOutputEditor()
        {
            // The output editor is the one whose pathHandle is empty. The first such editor is
            // reused; otherwise a new read-only, unselected tab is made.
            foreach (var item in this.cjg)
                if (item != null)
                    if (string.Compare(item.pathHandle, "") == 0)
                        return item;

            var rv = ReducePlugin(false);
            rv.ParentTab.UncheckGroup(ImageStream.ReduceMethod(120305));
            rv.cja.Document.IsReadOnly = true;
            rv.pathHandle = "";
            return rv;
        }

        public void TemplateNewResultsAdded(object sender, ClientLayout res_args)
        {

            // Results can arrive from the engine thread, so the append is run on the UI thread.
            // The args' keywordsList is combined with the existing output text.
            this.Dispatcher.Invoke(new Action(delegate
            {
                ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor editor = GetOutputEditor().cja;
                editor.Text = PackageConverter.ReduceMethod(editor.Text, res_args.keywordsList);
            }));
        }

        public void ClearTemplate(Engine engine, string sourceName)
        {
            // Path resolution and the tab lookup run on the calling thread, before the UI work
            // starts.
            string path = this.ResolvePath(sourceName);
            VectorContext lab = FindEditorByPath(path);

            this.Dispatcher.Invoke(new Action(delegate
            {
                this.Show();
                this.Loader = null;
                this.CurrentTemplateResult = null;
                this.JSEngine = engine;
                // A checked box starts in userData mode (step into), so the first statement
                // breaks. An unchecked box starts in keywordsList mode (resume), which stops only
                // at breakpoints.
                if (this.cbBreakEnabled.IsChecked.Value)
                    this.cjl = SelectionSite.userData;
                else
                    this.cjl = SelectionSite.keywordsList;

                if (lab == null)
                {
                    // A new tab loads the file from disk. An existing tab keeps its current text,
                    // including unsaved edits.
                    lab = ReducePlugin(true);
                    lab.ParentTab.UncheckGroup(sourceName);
                    lab.keywordsList = path;
                    lab.pathHandle = sourceName;
                    lab.cja.Text = System.IO.File.ReadAllText(path);
                    lab.SyntaxType = ActivatorSerializer.userData;
                }

                // Reassigned so that a tab found by path also matches the engine's source name,
                // which HasBreakpoint and LoadBitmap compare against.
                lab.pathHandle = sourceName;
            }));
            this.currentSourceName = sourceName;
        }

        public void ClearTemplate(Engine engine, ComponentFactory loader, ComponentDesigner templateResult)
        {
            // Used for template runs: the loader and the template result are attached, and their
            // events are subscribed through the property setters. The output tab is emptied only
            // when a template result is given. currentSourceName is left unchanged.
            this.Dispatcher.Invoke(new Action(delegate ()
            {

                this.Show();
                this.Loader = loader;
                this.CurrentTemplateResult = templateResult;
                this.JSEngine = engine;

                if (templateResult != null)
                    this.GetOutputEditor().cja.Text = "";

                if (this.cbBreakEnabled.IsChecked.Value)
                    this.cjl = SelectionSite.userData;
                else
                    this.cjl = SelectionSite.keywordsList;
            }));
        }

        public void ClearTemplate(Engine engine, string sourceName, string sourceText)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                this.currentSourceName = sourceName;
                // In-memory sources have no file, so the source name doubles as the path key. New
                // tabs are read-only, and the text is replaced on every call.
                VectorContext lab = this.FindEditorByPath(sourceName);

                if (lab == null)
                {
                    lab = this.ReducePlugin(false);
                    lab.ParentTab.UncheckGroup(sourceName);
                    lab.cja.Document.IsReadOnly = true;
                    lab.keywordsList = sourceName;
                    lab.pathHandle = sourceName;
                    lab.SyntaxType = ActivatorSerializer.userData;
                }
                lab.cja.Text = sourceText;

                this.Show();
                this.Loader = null;
                this.CurrentTemplateResult = null;
                this.JSEngine = engine;
                if (this.cbBreakEnabled.IsChecked.Value)
                    this.cjl = SelectionSite.userData;
                else
                    this.cjl = SelectionSite.keywordsList;
            }));
        }

        /// <summary>
        /// Ordinal, case-sensitive match on the stored path; returns the first match, or null when
        /// no editor matches.
        /// </summary>
        private VectorContext FindEditorByPath(string path)
        {
            foreach (var d in this.cjg)
            {
                if (string.Compare(d.keywordsList, path) == 0)
                    return d;
            }
            return null;
        }

        /// <summary>
        /// Same search as FindEditorByPath, but matching the source name that HasBreakpoint and
        /// LoadBitmap use.
        /// </summary>
        private VectorContext FindEditorBySource(string sourceName)
        {
            foreach (var d in this.cjg)
            {
                if (string.Compare(d.pathHandle, sourceName) == 0)
                    return d;
            }
            return null;
        }

        public void Loader_BeforeResourceExpansion(object sender, TreeNodeEventArgs e)
        {
            // Shows the resource about to be expanded in its own tab, and e.pathHandle in a single
            // shared read-only tab found by a fixed source name. Lookups run here on the calling
            // thread, and tabs are created on the UI thread.
            string path = this.ResolvePath(e.keywordsList);
            VectorContext item = this.FindEditorByPath(path);
            VectorContext pp = FindEditorBySource(ImageStream.ReduceMethod(120318));

            Dispatcher.Invoke(new Action(delegate
            {
                if (pp == null)
                {
                    pp = ReducePlugin(false);
                    pp.cja.Document.IsReadOnly = true;
                    pp.ParentTab.UncheckGroup(ImageStream.ReduceMethod(176072));
                    pp.keywordsList = "";
                    pp.pathHandle = ImageStream.ReduceMethod(120318);
                }

                if (item == null)
                {
                    item = ReducePlugin(true);
                    // The tab title joins the loader's directory for the resource with the
                    // resource's file name.
                    item.ParentTab.UncheckGroup(Path.Combine(this.loader.TestDirectory(e.keywordsList), Path.GetFileName(e.keywordsList)));
                    item.keywordsList = path;
                    item.pathHandle = e.keywordsList;
                }

                var data2 = this.loader.GetResourceString(e.keywordsList);
                // Text is only assigned when it differs, so an unchanged resource does not rewrite
                // the editor.
                if (string.Compare(item.cja.Text, data2) != 0) item.cja.Text = data2;

                if (string.Compare(pp.cja.Text, e.pathHandle) != 0) pp.cja.Text = e.pathHandle;
            }));
        }

        public void Loader_OnGotResource(object sender, ActionResolver e)
        {
            // Searches for an open editor with the same file as the requested resource.
            var path = string.IsNullOrEmpty(e.keywordsList) ? "" : this.ResolvePath(e.keywordsList);
            VectorContext item = null;
            foreach (var d in this.cjg)
            {
                // Pathless editors are skipped, and so are requests with an empty name, so neither
                // can match.
                if (string.Compare(d.keywordsList, "") == 0) continue;
                if (string.Compare(e.keywordsList, "") == 0) continue;
                // Both sides go through Path.GetFullPath, so relative and absolute forms of one
                // file match; the comparison is still ordinal and case-sensitive.
                if (string.Compare(Path.GetFullPath(d.keywordsList), Path.GetFullPath(path)) == 0)
                {
                    item = d;
                    break;
                }
            }

            if (item != null)
            {
                Dispatcher.Invoke(new Action(delegate
                {
                    // Hand the edited text back instead of the stored resource.
                    if (item.cja.Document.IsModified)
                        e.acz = Encoding.UTF8.GetBytes(item.cja.Text);
                }));
            }
        }

        /// <summary>
        /// Reports whether any breakpoint indicator lies inside the statement range from start to
        /// end, in the first editor whose pathHandle equals start.SourceName. The lines in start
        /// and end are zero-based, as MapPosition produces them.
        /// </summary>
        private bool HasBreakpoint(CommandToken start, CommandToken end)
        {
            foreach (var k in this.cjg)
            {
                if (string.Compare(k.pathHandle, start.SourceName) == 0)
                {
                    var snapshot = k.cja.Document.CurrentSnapshot;
                    // A statement starting past the document's last line ends the search with
                    // false, and other tabs are not checked.
                    if (snapshot.Lines.Count < start.Line)
                        break;

                    try
                    {
                        TextSnapshotRange range = new TextSnapshotRange(snapshot, snapshot.PositionToOffset(new TextPosition(start.Line < 0 ? 0 : start.Line, start.Column)),
                                snapshot.PositionToOffset(new TextPosition((end.Line + 1) > snapshot.Lines.Count ? snapshot.Lines.Count - 1 : end.Line, end.Column)));

                        if (k.cja.Document.IndicatorManager.Breakpoints.GetInstances(range).Any())
                            return true;
                    }
                    catch
                    {
                        // Any failure in converting positions counts as no breakpoint.
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Called by Jint before each statement, on the engine's thread. It decides whether to
        /// break and updates cjl and stepCallDepth from the user's choice. It returns StepMode.Into
        /// on every path, so Jint keeps reporting every statement and all stepping is decided here.
        /// </summary>
        private StepMode _jsEngine_Step(object sender, DebugInformation e)
        {
            // No break happens while another break is pending, or when the engine runs on the
            // window's own dispatcher thread. Blocking that thread would freeze the buttons that
            // complete breakResult; console commands from editCommand_KeyDown run there.
            if (this.breakResult != null || Thread.CurrentThread.ManagedThreadId == this.Dispatcher.Thread.ManagedThreadId)
                return StepMode.Into;

            // Entered in every mode other than step over or step out, or once the stack has
            // unwound to stepCallDepth. For example, a step over at depth 3 stores 3: depth-4
            // statements skip this, and the next depth-3 statement breaks.
            if ((this.cjl != SelectionSite.versionLength && this.cjl != SelectionSite.pathHandle) || e.CallStack.Count <= this.stepCallDepth)
            {
                // In keywordsList (resume) mode no forced break happens, and control falls through
                // to the breakpoint check.
                if (this.cjl != SelectionSite.keywordsList)
                {
                    this.cjl = this.doBreak(sender, e);
                    if (this.cjl == SelectionSite.versionLength)
                        this.stepCallDepth = e.CallStack.Count - 1;
                    if (this.cjl == SelectionSite.pathHandle)
                        this.stepCallDepth = e.CallStack.Count;

                    return StepMode.Into;
                }
            }

            bool cp = false;
            // Runs on the UI thread because it reads the editor documents. Engine positions are
            // first mapped to template sources.
            Dispatcher.Invoke(new Action(delegate { cp = HasBreakpoint(MapPosition(e.CurrentStatement.Location.Start.Line, e.CurrentStatement.Location.Start.Column), MapPosition(e.CurrentStatement.Location.End.Line, e.CurrentStatement.Location.End.Column)); }));
            if (cp)
            {
                this.cjl = this.doBreak(sender, e);
                // Step out.
                if (this.cjl == SelectionSite.versionLength)
                    this.stepCallDepth = e.CallStack.Count - 1;
                // Step over.
                if (this.cjl == SelectionSite.pathHandle)
                    this.stepCallDepth = e.CallStack.Count;
            }

            return StepMode.Into;
        }

        private SelectionSite doBreak(object sender, DebugInformation e)
        {
            // The UI thread shows the current statement, console output and locals, and enables
            // the step buttons.
            this.Dispatcher.Invoke(new Action(delegate
            {
                this.InDebugger = true;
                this.LoadBitmap(e);
            }));

            if (this.cjd != null)
                this.cjd(false);

            SelectionSite ret;

            try
            {
                // Assigned before the wait. While it is non-null, re-entrant steps return at once
                // and the buttons have a target to complete.
                this.breakResult = new TaskCompletionSource<SelectionSite>();
                // Blocks the engine thread until a button handler, cbBreakEnabled_Clicked or
                // Window_Closing calls SetResult.
                ret = this.breakResult.Task.Result;
                this.breakResult = null;
            }
            finally
            {
                if (this.cjd != null)
                    this.cjd(true);
            }

            this.Dispatcher.Invoke(new Action(this.EndBreak));

            // nodeMap (the Reset button) throws on the engine thread to abort the running script.
            if (ret == SelectionSite.nodeMap)
                throw new Exception(ImageStream.ReduceMethod(120353));

            // variableList (the Restart button) resets Jint's statement count and call stack. It
            // is then returned as the new mode, so the next statement breaks again.
            if (ret == SelectionSite.variableList)
            {
                this.jsEngine.ResetStatementsCount();
                this.jsEngine.ResetCallStack();
            }

            return ret;
        }

        /// <summary>
        /// Toggles the five step buttons. Leaving or entering a break also clears the
        /// current-statement highlight, but only in the current editor.
        /// </summary>
        private bool InDebugger
        {
            get { return this.inDebugger; }
            set
            {
                this.inDebugger = value;

                this.btnStepOver.IsEnabled = value;
                this.btnStepOut.IsEnabled = value;
                this.btnStepInto.IsEnabled = value;
                this.btnResume.IsEnabled = value;
                this.btnReset.IsEnabled = value;

                VectorContext tab = CurEditor;
                if (tab == null)
                    return;

                tab.cja?.Document.IndicatorManager.CurrentStatement.Clear();
            }
        }

        /// <summary>
        /// Converts a one-based engine line and column into a token with a zero-based line. Without
        /// a template result, only the line is shifted. With one, the entry in adm covering the
        /// position gives the source name and line offset.
        /// </summary>
        private CommandToken MapPosition(int line, int column)
        {
            if (this.CurrentTemplateResult == null)
            {
                return new CommandToken()
                {
                    Line = line - 1,
                    Column = column,
                    SourceName = this.currentSourceName,
                    Node = null,
                    NextNode = null
                };
            }

            ComponentDesigner.RegistryToken position_comparer = new ComponentDesigner.RegistryToken();
            // The search key and the later walk-back key differ only in nodeMap (9999999, then
            // -1); how that affects ordering is decided by RegistryToken.
            ViewCollection col = new ViewCollection() { keywordsList = line - 1, pathHandle = column, nodeMap = 9999999 };
            var ind = this.CurrentTemplateResult.adm.BinarySearch(col, position_comparer);  // gets the index of the searched element..
            ViewCollection info_to_return = new ViewCollection();
            if (ind < 0)
            {
                // On a miss, -ind-1 is the insertion point. It is clamped to the last entry, then
                // walked back while the entry compares greater than the key, stopping at index 0.
                // For example, insertion point 5 with 5 entries becomes 4.
                ind = -ind - 1;
                if (ind > this.CurrentTemplateResult.adm.Count - 1)
                    ind--;
                col.nodeMap = -1;
                while (ind > 0 && position_comparer.Compare(this.CurrentTemplateResult.adm[ind], col) > 0)
                    ind--;

                if (ind < this.CurrentTemplateResult.adm.Count)
                    info_to_return = this.CurrentTemplateResult.adm[ind];
            }
            else
            {
                info_to_return = this.CurrentTemplateResult.adm[ind];
            }

            if (!(ind < 0))
            {
                if (ind < this.CurrentTemplateResult.adm.Count)
                {
                    var tsum = info_to_return.userData - info_to_return.keywordsList;

                    var s1 = line - 1 + tsum;
                    // On the entry's own first line, the column becomes versionLength minus
                    // pathHandle; otherwise the engine column is kept.
                    var s2 = new CommandToken() { Line = s1, Column = s1 == info_to_return.userData ? info_to_return.versionLength - info_to_return.pathHandle : column, SourceName = info_to_return.acx, Node = info_to_return };
                    if (ind + 1 < this.CurrentTemplateResult.adm.Count)
                        s2.NextNode = this.CurrentTemplateResult.adm[ind + 1];

                    return s2;
                }
            }

            return null;
        }

        public void LoadBitmap(DebugInformation e)
        {
            // The raw engine position is logged first, before mapping.
            DisconnectLine(string.Concat(ImageStream.ReduceMethod(120386), e.CurrentStatement.Location.Start.Line, ImageStream.ReduceMethod(3370), e.CurrentStatement.Location.Start.Column));
            CommandToken ct = MapPosition(e.CurrentStatement.Location.Start.Line, e.CurrentStatement.Location.Start.Column);

            if (ct != null)
            {
                DisconnectLine(string.Concat(ImageStream.ReduceMethod(120415), ct.SourceName, ImageStream.ReduceMethod(120432), ct.Column, ImageStream.ReduceMethod(120447), ct.Column));
                foreach (var tab in this.cjg)
                {
                    if (string.Compare(tab.pathHandle, ct.SourceName) == 0)
                    {
                        // Only the first tab whose pathHandle equals the mapped source is selected
                        // and highlighted.
                        tab.ParentTab.IsSelected = true;
                        var edit = tab.cja;
                        edit.Caret.Position = new TextPosition(ct.Line, 0);
                        TextPosition start;
                        TextPosition end;
                        // Template tabs derive the highlight from the mapped node. A node of kind
                        // NodeSet.pathHandle is highlighted up to the next node's start, or to a
                        // far position when no node follows. Other nodes keep the statement's own
                        // line span, shifted by ct.Column.
                        if (tab.SyntaxType == ActivatorSerializer.pathHandle)
                        {
                            start = new TextPosition(ct.Line, ct.Line == ct.Node.userData ? ct.Column - ct.Node.pathHandle : e.CurrentStatement.Location.Start.Column);
                            if (ct.Node.acw == NodeSet.pathHandle)
                            {
                                if (ct.NextNode != null)
                                    end = new TextPosition(ct.NextNode.userData, ct.NextNode.versionLength);
                                else                                                        // no node follows: select to the end
                                    end = new TextPosition(99999, 99999);
                            }
                            else
                            {
                                end = new TextPosition(ct.Line + (e.CurrentStatement.Location.End.Line - e.CurrentStatement.Location.Start.Line), e.CurrentStatement.Location.End.Column + ct.Column);
                            }
                        }
                        else
                        {
                            // Other tabs use the engine positions directly, with lines converted
                            // to zero-based.
                            start = new TextPosition(e.CurrentStatement.Location.Start.Line - 1, e.CurrentStatement.Location.Start.Column);
                            end = new TextPosition(e.CurrentStatement.Location.End.Line - 1, e.CurrentStatement.Location.End.Column);
                        }
                        TextSnapshotRange range = new TextSnapshotRange(edit.ActiveView.CurrentSnapshot, edit.ActiveView.PositionToOffset(start), edit.ActiveView.PositionToOffset(end));
                        var bv = edit.Document.IndicatorManager.CurrentStatement.SetInstance(range);
                        break;
                    }
                }
            }
            // Each call stack entry is written to the console.
            if (e.CallStack != null)
                foreach (var d in e.CallStack)
                    DisconnectLine(d);

            if (e.Locals != null)
            {
                // Locals replace the grid's contents. Object values are converted with ToObject,
                // and other values are shown as the JsValue itself.
                this.propertyGrid.Items.Clear();
                foreach (var d1 in e.Locals)
                {
                    var v = d1.Value;
                    if (d1.Value.IsObject())
                    {
                        var d3 = this.propertyGrid.Items.Add(new ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGridPropertyItem()
                        { ValueName = d1.Key, Value = v.ToObject() });
                    }
                    else
                    {
                        var d3 = this.propertyGrid.Items.Add(new ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGridPropertyItem()
                        { ValueName = d1.Key, Value = d1.Value });
                    }
                }
            }
        }

        /// <summary>
        /// Creates the window on a new STA thread that runs its own dispatcher loop. The caller
        /// waits until construction succeeds or fails and gets the window, or null if the
        /// constructor threw, after the error handler or a message box reports it. The window is
        /// not shown here; each ClearTemplate overload calls Show.
        /// </summary>
        public static MemoryLoader SplitClient(ExceptionHandler errorHandler)
        {
            var ret = default(MemoryLoader);
            ManualResetEventSlim shown = new ManualResetEventSlim();
            Thread t = new Thread(delegate ()
            {

                try
                {

                    ret = new MemoryLoader();
                    shown.Set();
                    Dispatcher.Run();
                }
                catch (Exception ex)
                {
                    shown.Set();
                    if (errorHandler != null)
                        errorHandler(ex);
                    else
                    {
                        MessageBoxResult res = MessageBox.Show(ex.Message);
                    }
                }
            });
            // WPF windows need an STA thread.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            shown.Wait();
            return ret;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is always cancelled and the window is only hidden, so its dispatcher thread
            // stays alive for later ClearTemplate calls. A pending break is resumed and the engine
            // detached before the save prompts.
            e.Cancel = true;
            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.keywordsList);

            this.JSEngine = null;
            if (UpdateMemory())
                this.Hide();
        }

        /// <summary>
        /// Creates an editor, registers it in cjg and puts it in a tab. The first call that finds
        /// an existing tab reuses tab 0, removes all other tabs and makes the editor current. Later
        /// calls append a new tab.
        /// </summary>
        public VectorContext ReducePlugin(bool select = false)
        {
            var ret = new VectorContext();
            this.cjg.Add(ret);

            ResourceOptions new_tab = null;

            if (this.reuseFirstTab)
            {
                if (this.tabControl.Items.Count > 0)
                {
                    new_tab = (ResourceOptions)this.tabControl.Items[0];
                    this.reuseFirstTab = false;

                    while (this.tabControl.Items.Count > 1)
                        this.tabControl.Items.RemoveAt(1);
                    // The reused tab's editor becomes current here, while appended tabs become
                    // current only through tabControl_SelectionChanged.
                    this.CurEditor = ret;
                }
                else
                {
                    new_tab = new ResourceOptions();
                    int index = this.tabControl.Items.Add(new_tab);
                }
            }
            else
            {
                new_tab = new ResourceOptions();

                int index = this.tabControl.Items.Add(new_tab);
            }

            new_tab.Content = ret;
            new_tab.OnClosing += this.NewTab_OnClosing;
            if (select)
                new_tab.IsSelected = true;

            return ret;
        }

        private void NewTab_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (((ResourceOptions)sender).Content as VectorContext != null)
            {
                // A modified editor is offered a save. Cancel keeps the tab open; Yes or No close
                // it and drop the editor from cjg, and No discards the changes.
                if (((VectorContext)((ResourceOptions)sender).Content).cja.Document.IsModified)
                    e.Cancel = this.LoadPackage(((VectorContext)((ResourceOptions)sender).Content)) == MessageBoxResult.Cancel;
                if (!e.Cancel)
                    cjg.Remove(((VectorContext)((ResourceOptions)sender).Content));
            }
        }

        private void Editor_ViewSelectionChanged(object sender, EditorViewSelectionEventArgs e)
        {
            this.UpdateStatusBar();
        }

        private void UpdateStatusBar()
        {
            // With no current editor, all three fields show a placeholder and the save button is
            // left as it is. Otherwise the caret's one-based display line and character are shown,
            // and saving is enabled only while the document is modified.
            if ((object)this.CurEditor == null)
            {
                this.uiLineIndex.Text = ImageStream.ReduceMethod(12419);
                this.uiColumnIndex.Text = ImageStream.ReduceMethod(12419);
                this.uiInsert.Text = ImageStream.ReduceMethod(12419);
            }
            else
            {
                TextPosition caretPosition = this.CurEditor.cja.Caret.Position;

                this.uiLineIndex.Text = string.Format(ImageStream.ReduceMethod(120460), caretPosition.DisplayLine);
                this.uiColumnIndex.Text = string.Format(ImageStream.ReduceMethod(120473), caretPosition.DisplayCharacter);
                this.btnSave.IsEnabled = this.CurEditor.cja.Document.IsModified;
            }
        }

        private void miSearch_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Each toolbar handler completes a pending break with one step action and does nothing
        /// when none is pending. Resume gives keywordsList, Reset gives nodeMap, Step Into gives
        /// userData, Step Over gives pathHandle, Restart gives variableList, and Step Out gives
        /// versionLength.
        /// </summary>
        private void btnResume_Click(object sender, RoutedEventArgs e)
        {
            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.keywordsList);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.nodeMap);
        }

        private void btnStepInto_Click(object sender, RoutedEventArgs e)
        {
            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.userData);
        }

        private void btnStepOver_Click(object sender, RoutedEventArgs e)
        {
            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.pathHandle);
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.variableList);
        }

        private void btnStepOut_Click(object sender, RoutedEventArgs e)
        {
            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.versionLength);
        }

        public void DisconnectLine(string text)
        {
            // Appends a line to the console text and scrolls to the end. It touches controls, so
            // callers must be on the UI thread.
            this.txtConsole.Text = ConnectionConverter.ReduceMethod(this.txtConsole.Text, text, ImageStream.ReduceMethod(3412));
            this.scrollViewer.ScrollToBottom();
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors inside the tabs, so only events
            // raised by the TabControl itself are handled. The newly selected tab's editor becomes
            // current, or null if the tab holds no editor.
            if (e.Source as TabControl != null && sender != null)
                if (this.CurEditor == null || (object)this.CurEditor.Parent != sender)
                {
                    if (e.AddedItems.Count > 0)
                    {
                        var editor = (e.AddedItems[0] as ResourceOptions)?.Content as VectorContext;
                        if (editor != null)
                        {
                            CurEditor = editor;
                            return;
                        }
                    }
                    CurEditor = null;
                }
        }

        private void Editor_DocumentIsModifiedChanged(object sender, RoutedEventArgs e)
        {
            this.UpdateStatusBar();
        }

        private void cbBreakEnabled_Clicked(object sender, RoutedEventArgs e)
        {
            // Persists the checkbox state under the same registry key the constructor reads, and
            // resumes any pending break.
            using (RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ImageStream.ReduceMethod(89414)))
            {
                key1.SetValue(ImageStream.ReduceMethod(120488), this.cbBreakEnabled.IsChecked.Value ? 1 : 0);
            }

            if (this.breakResult != null)
                this.breakResult.SetResult(SelectionSite.keywordsList);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Pathless editors, such as the output tab, are never written.
            if (string.Compare(this.CurEditor.keywordsList, "") != 0)
            {
                var packData = this.CurEditor.cja.Text;
                File.WriteAllText(this.CurEditor.keywordsList, packData);

                this.CurEditor.cja.Document.IsModified = false;
                this.btnSave.IsEnabled = false;
            }
        }

        private void editCommand_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter evaluates the box's text in the attached engine on the UI thread, so
            // _jsEngine_Step returns without breaking. An evaluation error is logged and the text
            // stays in the box.
            if (e.Key == Key.Return)
            {
                DisconnectLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(120521), this.editCommand.Text));
                JsValue result = Undefined.Instance;
                try
                {
                    result = this.jsEngine.Execute(this.editCommand.Text).GetCompletionValue();
                }
                catch (Exception ex)
                {
                    this.DisconnectLine(ex.Message);
                    return;
                }

                try
                {
                    // Printing falls back from ToString to ToObject and then to AsObject, each
                    // time the previous one throws.
                    try
                    {
                        DisconnectLine(result.ToString());
                    }
                    catch
                    {
                        try
                        {
                            DisconnectLine(result.ToObject().ToString());
                        }
                        catch
                        {
                            DisconnectLine(result.AsObject().ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    DisconnectLine(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(120546), ex.Message));
                    return;
                }

                // Only successful commands are added to the history list and cleared.
                this.editCommand.Items.Add(this.editCommand.Text);
                this.editCommand.Text = "";
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Opens the chosen file in a new selected tab titled from the file name; Save writes
            // back to that path.
            OpenFileDialog dialog = new OpenFileDialog();

            if (dialog.ShowDialog() == true)
            {
                VectorContext textEditor = ReducePlugin(false);
                textEditor.ParentTab.UncheckGroup(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(120635), System.IO.Path.GetFileName(dialog.FileName)));
                textEditor.cja.Text = File.ReadAllText(dialog.FileName);
                textEditor.keywordsList = dialog.FileName;

                textEditor.ParentTab.IsSelected = true;
            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            // Writes the initial content to the chosen file, then opens it the same way as
            // btnOpen_Click.
            if (dialog.ShowDialog() == true)
            {
                string Str = ImageStream.ReduceMethod(120640);
                File.WriteAllText(dialog.FileName, Str);

                VectorContext textEditor = ReducePlugin(false);
                textEditor.ParentTab.UncheckGroup(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(120635), System.IO.Path.GetFileName(dialog.FileName)));
                textEditor.cja.Text = File.ReadAllText(dialog.FileName);
                textEditor.keywordsList = dialog.FileName;

                textEditor.ParentTab.IsSelected = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread after a break ends; disables the step buttons and clears the
        /// highlight.
        /// </summary>
        private void EndBreak()
        {
            InDebugger = false;
        }

        /// <summary>
        /// Signature of the cjd callback.
        /// </summary>
        public delegate void FileContext(bool Enabled);

        /// <summary>
        /// Step action chosen at a break, also kept as the current stepping mode in cjl; the button
        /// handlers give each value its meaning.
        /// </summary>
        public enum SelectionSite
        {
            keywordsList,
            pathHandle,
            userData,
            versionLength,
            nodeMap,
            variableList
        }

        /// <summary>
        /// Result of MapPosition. Line is zero-based, and Node and NextNode are the matched adm
        /// entry and the one after it, both null when no template result is attached.
        /// </summary>
        private class CommandToken
        {
            public int Line;

            public int Column;

            public string SourceName;

            public ViewCollection Node;

            public ViewCollection NextNode;
        }
    }
}
