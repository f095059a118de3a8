/*
 * User control wrapping a syntax editor, cja, whose language is chosen through SyntaxType and
 * whose completion list and hover tips come from evaluating script text in the Jint engine held in
 * ciy. Setting SyntaxType either loads a language definition file from beside the assembly or uses
 * the built-in JavaScript language, and in both cases registers the nested PartitionResolver with
 * a back-reference to this control. Both features scan tokens backward from a position to collect
 * an expression, then either list the global properties or reflect over the CLR object the
 * expression yields. Until a caller assigns ciy, neither feature shows anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Languages.JavaScript;
using ActiproSoftware.Text.Languages.JavaScript.Implementation;
using ActiproSoftware.Text.Lexing;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Jint;
using Jint.Native;
using Jint.Native.Global;
using Jint.Native.Object;
using Jint.Runtime.Interop;

namespace IxdaRex {

    /// <summary>
    /// TabEditors for JavaScript and IxdaRexs
    /// </summary>
    public partial class VectorContext: UserControl {
     

        /// <summary>
        /// Both ShowCompletion and PartitionResolver evaluate in this engine and show nothing while
        /// it is null.
        /// </summary>
        public Engine ciy;
        public String userData;
        private ActivatorSerializer syntaxType;
        public string keywordsList = "";
        public string pathHandle = "";

        /// <summary>
        /// A Tab editor for JS and IxdaRex files
        /// </summary>
        public VectorContext() {
            InitializeComponent();

            // Walks backward so RemoveAt does not shift entries still to be checked; each binding
            // of the auto-complete command is dropped from the editor, leaving the class binding
            // registered below for that command.
            for (int i = cja.CommandBindings.Count - 1; i >= 0; i--) {
                if (cja.CommandBindings[i].Command == EditorCommands.RequestIntelliPromptAutoComplete) {
                    cja.CommandBindings.RemoveAt(i);
                }
            }

            // Goes through the setter rather than the field so the matching language is loaded
            // when the value differs from the current one.
            SyntaxType = ActivatorSerializer.pathHandle;
            cja.DocumentTextChanged += OnEditorDocumentTextChanged;
            cja.Document.LanguageChanged += Document_LanguageChanged;
            cja.Document.TabSize = 3;
            cja.Document.AutoConvertTabsToSpaces = true;

            // The binding is registered for a type rather than this instance, which is why its
            // handler is static and recovers the control from sender.
            System.Windows.Input.CommandManager.RegisterClassCommandBinding(Type.GetTypeFromHandle(OptionsInvokerDeviceStream.ReduceMethod()), new CommandBinding(EditorCommands.RequestIntelliPromptAutoComplete, OnRequestIntelliPromptAutoCompleteExecuted));

            var displayItemClassificationTypeProvider = new DisplayItemClassificationTypeProvider();
            displayItemClassificationTypeProvider.RegisterAll();
        }

        public ActivatorSerializer SyntaxType {
            set {
                // Assigning the current value again is ignored, so the language is not reloaded or
                // its services re-registered.
                if (syntaxType != value) {
                    syntaxType = value;
                    LoadLanguage(value);
                }
            }
            get { return syntaxType; }
        }

        /// <summary>
        /// Resolved from Parent on every read instead of being stored, so it follows the control if
        /// it is moved to another tab.
        /// </summary>
        public ResourceOptions ParentTab {
            get { return PcitureSiteDeviceStream.ReduceMethod(Parent); }
        }

        /// <summary>
        /// Loads the syntax language that belongs to the given syntax type into the editor.
        /// </summary>
        /// <param name="type">The syntax type to load.</param>
        private void LoadLanguage(ActivatorSerializer type) {
            var handler = new SyntaxLanguageDefinitionSerializer();
            string syntaxFile = "";
            // The definition file is looked up in the directory of the executing assembly, not the
            // working directory, so it has to be deployed beside the assembly.
            if (type == ActivatorSerializer.pathHandle) {
                syntaxFile = Path.Combine(
                    Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                    ImageStream.ReduceMethod(119831));
                try {
                    var language = handler.LoadFromFile(syntaxFile);
                    language.RegisterService(new StubTree());
                    // Each language gets its own quick-info provider pointing back at this
                    // control, which is how the provider reaches ciy.
                    language.RegisterService(new PartitionResolver {keywordsList = this});
                    cja.Document.Language = language;
                } catch (Exception e) {
                    // A missing or invalid file only produces a message box with the path and
                    // error; the document language is assigned last, so the previous one stays in
                    // place.
                    MessageBox.Show(ComponentDictionary.ReduceMethod(ImageStream.ReduceMethod(119882), syntaxFile, ImageStream.ReduceMethod(55329), e.Message));
                }
            } else if (type == ActivatorSerializer.userData) {
                // The built-in JavaScript language needs no file and receives the same two
                // services as the file-based one.
                var js = new JavaScriptSyntaxLanguage();
                js.RegisterService(new StubTree());
                js.RegisterService(new PartitionResolver {keywordsList = this});
                cja.Document.TabSize = 3;
                cja.Document.AutoConvertTabsToSpaces = true;
                cja.Document.Language = js;
            }
        }

        private void Document_LanguageChanged(object sender, SyntaxLanguageChangedEventArgs e) {
            // userData follows the document's language key, including languages assigned outside
            // LoadLanguage.
            userData = e.NewLanguage.Key;
        }

        private static void OnRequestIntelliPromptAutoCompleteExecuted(object sender, ExecutedRoutedEventArgs e) {
            // The class binding has no instance, so sender is converted back to the control;
            // passing true marks the request as explicit.
            VectorServiceDeviceStream.ReduceMethod(sender).ShowCompletion(true);
        }

        private void OnEditorDocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e) {
            string text = e.TypedText;
            // Completion opens automatically only when a helper's test of the typed text against
            // one fixed string succeeds; other typing leaves any list alone.
            if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(12527))) {
                ShowCompletion(false);
            }
        }

        private void ShowCompletion(bool explicitRequest) {
            bool focus = cja.Focus();

            string baseText = "";
            IEditorView view = cja.ActiveView;
            var reader = view.GetReader();

            // Gives up when the token at the current position comes from a lexer whose key passes
            // a fixed-string check, so no list opens inside that kind of token.
            if (ContextTree.ReduceMethod(ServerListDeviceStream.ReduceMethod(reader.ReadToken())?.Lexer.Key, ImageStream.ReduceMethod(119939))) {
                return;
            }

            // Moves back through the dot, then reads tokens in reverse while their key passes
            // either of two fixed checks, combining each token's text with baseText through a
            // helper; reading backward means the expression is gathered from its end towards its
            // start.
            reader.ReadCharacterReverseThrough('.');
            var token = reader.ReadTokenReverse();
            while (AspectTable.ReduceMethod(token?.Key, ImageStream.ReduceMethod(119960)) ||
                   AspectTable.ReduceMethod(token?.Key, ImageStream.ReduceMethod(119981))) {
                baseText = PackageConverter.ReduceMethod(reader.TokenText, baseText);
                token = reader.ReadTokenReverse();
            }

            // Checked only after the scan; without an engine no list opens.
            if (ciy == null) {
                return;
            }

            var session = new CompletionSession();

            // The list never commits without being shown, hides items that do not match what is
            // typed, and matches case-insensitively against display text.
            session.CanCommitWithoutPopup = false;
            session.CanFilterUnmatchedItems = true;
            session.MatchOptions = CompletionMatchOptions.IsCaseInsensitive |
                                   CompletionMatchOptions.TargetsDisplayText;

            // Starts as a fixed value and is replaced by the wrapped CLR object when the
            // expression yields one.
            object completion = ToolbarAttribute.keywordsList;
            try {
                // Nothing collected before the dot means the member list comes from the engine's
                // global object instead of an expression.
                if (string.IsNullOrEmpty(baseText)) //Object is root
                {
                    GlobalObject global = ciy.Global;
                    IEnumerable<KeyValuePair<string, Jint.Runtime.Descriptors.PropertyDescriptor>> properties =
                        global.GetOwnProperties();
                    foreach (var property in properties) {
                        session.Items.Add(new CompletionItem(property.Key,
                            new CommonImageSourceProvider(CommonImage.FieldPublic), new DirectContentProvider(property)));
                    }
                } else {
                    // Evaluates the collected expression in the live engine, so whatever that
                    // expression does also runs each time the list is requested.
                    JsValue result = ciy.Execute(baseText).GetCompletionValue();
                    if (result.IsObject()) {
                        ObjectInstance test = result.AsObject();
                        // Only results wrapping a CLR instance produce members; a plain script
                        // object falls through to open an empty session.
                        IObjectWrapper clrResult = PluginInvokerDeviceStream.ReduceMethod(test);
                        if (clrResult != null) {
                            ObjectInstance test2 = result.AsObject();
                            IObjectWrapper holder = PluginInvokerDeviceStream.ReduceMethod(test2);
                            Object obj = holder.Target;
                            completion = obj;
                            // Members come from reflection on the runtime type; the parameterless
                            // Get calls return public instance and static members, and
                            // special-name entries such as property accessors and operators are
                            // skipped.
                            Type type = completion.GetType();
                            PropertyInfo[] Properties = type.GetProperties();
                            foreach (PropertyInfo p in Properties) {
                                if (!p.IsSpecialName) {
                                    session.Items.Add(new CompletionItem(p.Name,
                                        new CommonImageSourceProvider(CommonImage.PropertyPublic),
                                        new DirectContentProvider(p)));
                                }
                            }

                            Type type2 = completion.GetType();
                            var Methods = type2.GetMethods();
                            foreach (var m in Methods) {
                                if (!m.IsSpecialName) {
                                    if (m.IsPublic) {
                                        session.Items.Add(new CompletionItem(m.Name,
                                            new CommonImageSourceProvider(CommonImage.MethodPublic),
                                            new DirectContentProvider(m)));
                                    }
                                }
                            }

                            Type type3 = completion.GetType();
                            var fields = type3.GetFields();
                            foreach (var f in fields) {
                                if (!f.IsSpecialName && f.IsPublic) {
                                    session.Items.Add(new CompletionItem(f.Name,
                                        new CommonImageSourceProvider(CommonImage.FieldPublic),
                                        new DirectContentProvider(f)));
                                }
                            }

                            Type type4 = completion.GetType();
                            var events = type4.GetEvents();
                            foreach (var e in events) {
                                // Multicast events are listed as their add and remove accessor
                                // names, for example add_Changed and remove_Changed, rather than
                                // by the event name.
                                if (e.IsMulticast) {
                                    session.Items.Add(new CompletionItem(e.AddMethod.Name,
                                        new CommonImageSourceProvider(CommonImage.EventPublic),
                                        new DirectContentProvider(e.AddMethod)));
                                    session.Items.Add(new CompletionItem(e.RemoveMethod.Name,
                                        new CommonImageSourceProvider(CommonImage.EventPublic),
                                        new DirectContentProvider(e.RemoveMethod)));
                                } else {
                                    session.Items.Add(new CompletionItem(e.Name,
                                        new CommonImageSourceProvider(CommonImage.EventPublic),
                                        new DirectContentProvider(e)));
                                }
                            }
                        }
                    } else {
                        return;
                    }
                }
            } catch {
                // Any exception from evaluation or reflection closes nothing and opens nothing;
                // the request is simply dropped.
                return;
            }

            // Opened on the active view, where filtering narrows the items as the user keeps
            // typing.
            session.Open(cja.ActiveView);
        }

        /// <summary>
        /// Context carried from GetContext to RequestSession: keywordsList holds the raw offset and
        /// fzn the same offset tied to the snapshot it was taken from.
        /// </summary>
        public class BookmarkType {
            public Int32 keywordsList;
            public TextSnapshotOffset fzn;
        }

        /// <summary>
        /// Quick-info provider that evaluates the expression at the requested offset in the owning
        /// control's engine and shows the expression together with its result.
        /// </summary>
        public class PartitionResolver: QuickInfoProviderBase {
            public VectorContext keywordsList;

            /// <summary>
            /// Declares BookmarkType as the only context type this provider produces, in a
            /// one-element array.
            /// </summary>
            protected override IEnumerable<Type> ContextTypes {
                get {
                    Type[] types = XmlFileDictionary.ReduceMethod(1);
                    types[0] = typeof (BookmarkType);
                    return types;
                }
            }

            public override object GetContext(IEditorView view, Int32 offset) {
                var snapshotOffset = new TextSnapshotOffset(view.CurrentSnapshot, offset);

                var context = new BookmarkType();
                context.keywordsList = offset;
                context.fzn = snapshotOffset;

                return context;
            }

            protected override bool RequestSession(IEditorView view, Object context) {
                ITextSnapshotReader reader = view.SyntaxEditor.ActiveView.GetReader();
                // Starts at the stored offset; reading one token forward and then back puts the
                // scan on the token at that offset.
                reader.Offset = (context as BookmarkType).keywordsList;

                string baseText = "";
                IToken token = reader.ReadToken();

                token = reader.ReadTokenReverse();
                // The same lexer check as in ShowCompletion, here cancelling the tip.
                if (ContextTree.ReduceMethod(ServerListDeviceStream.ReduceMethod(token)?.Lexer.Key, ImageStream.ReduceMethod(119939)))
                    return false;

                // Unlike ShowCompletion no dot is skipped first, so the token at the offset is
                // itself the end of the expression.
                while (AspectTable.ReduceMethod(token?.Key, ImageStream.ReduceMethod(119960)) ||
                       AspectTable.ReduceMethod(token?.Key, ImageStream.ReduceMethod(119981))) {
                    baseText = PackageConverter.ReduceMethod(reader.TokenText, baseText);
                    token = reader.ReadTokenReverse();
                }

                var session = new QuickInfoSession();
                session.Context = context;

                string result;

                // Returning false shows no tip; this covers a missing owner, a missing engine and
                // an empty expression.
                if (keywordsList == null || keywordsList.ciy == null || string.IsNullOrEmpty(baseText)) {
                    return false;
                }

                try {
                    // The expression runs in the live engine on every request, so any side effects
                    // it has repeat with each tip.
                    result = keywordsList.ciy.Execute(baseText).GetCompletionValue().ToString();
                } catch (Exception ex) {
                    // An error becomes the displayed result, after a fixed prefix, instead of
                    // suppressing the tip.
                    result = ImageStream.ReduceMethod(3239) + ex.Message;
                }

                // Expression and result are both XML-escaped before going into the HTML format
                // string, so text such as a < b or x & y shows literally instead of being read as
                // markup.
                var hp = new HtmlContentProvider(string.Format(ImageStream.ReduceMethod(175961), System.Security.SecurityElement.Escape(baseText),
                    System.Security.SecurityElement.Escape(result)));
                session.Content = hp.GetContent();

                // The tip is anchored at a range built from the snapshot offset captured in
                // GetContext, not from the current reader position.
                var span = new TextSnapshotRange((context as BookmarkType).fzn);
                session.Open(view, BookmarkListDeviceStream.ReduceMethod(span));

                return true;
            }
        }
    }
}
