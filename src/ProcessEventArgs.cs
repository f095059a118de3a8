/*
 * Builds a syntax language for HTML with embedded JavaScript by extending the XML language's
 * lexer. The constructor adds a lexical state that opens on a qualifying script start tag and
 * closes on the matching end tag. Between those tags it transitions into the JavaScript lexer, and
 * a shared classification type styles the tag tokens.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Text.Lexing.Implementation;
using ActiproSoftware.Text.Languages.Xml.Implementation;
using ActiproSoftware.Text.Languages.JavaScript.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using ActiproSoftware.Text.Implementation;
using System.Windows.Media;

namespace IxdaRex
{
    /// <summary>
    /// Represents a language that supports HTML files mixed with JavaScript.
    /// </summary>
    class ProcessEventArgs : XmlSyntaxLanguage
    {
        #region Constructors/Finalizer

        /// <summary>
        /// Initializes a new instance of the <c>ProcessEventArgs</c> class.
        /// </summary>
        public ProcessEventArgs() : base()
        {
            // Work on parent language lexer
            DynamicLexer parentLexer = DialogScopeDeviceStream.ReduceMethod(this.GetLexer());

            // Load child language
            var childLanguage = new JavaScriptSyntaxLanguage();
            // The JavaScript lexer is used only for its default lexical state, which becomes the
            // transition target below.
            DynamicLexer childLexer = DialogScopeDeviceStream.ReduceMethod(childLanguage.GetLexer());

            // Create classification types
            IClassificationType separatorType = AmbientHighlightingStyleRegistry.Instance["JsInHtmlInnerSeparator"];
            // Checking the registry first lets later instances reuse the registered type instead
            // of registering it again.
            if (separatorType == null)
            {
                separatorType = new ClassificationType("JsInHtmlInnerSeparator", "JavaScript Inner Separator");
                // Separator tokens are drawn in black on a background given as ARGB 255, 255, 238,
                // 98.
                AmbientHighlightingStyleRegistry.Instance.Register(separatorType, new HighlightingStyle(Brushes.Black, new SolidColorBrush(Color.FromArgb(255, 255, 238, 98))));
            }

            // Modify lexer
            using (parentLexer.CreateChangeBatch())
            {
                // Add child lexical state
                var lexicalState = new DynamicLexicalState(0, "HtmlInnerJS");
                // Text in this state that no pattern claims gets the token key "Outside".
                lexicalState.DefaultTokenKey = "Outside";
                parentLexer.LexicalStates.Add(lexicalState);
                // Inserting at index 0 places this state ahead of the XML default state's existing
                // children, so script tags are tried before ordinary tag handling.
                parentLexer.DefaultLexicalState.ChildLexicalStates.Insert(0, lexicalState);

                // Create matching scope
                var scope = new DynamicLexicalScope();
                lexicalState.LexicalScopes.Add(scope);
                scope.StartLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Regex, "ServerStoragePath_ControlStock_PurchaseOrder", separatorType);
                // The pattern consumes only the text "<script"; the rest are lookaheads. They
                // require the tag not to be self-closing, apply a test to any lang attribute, and
                // require type="text/javascript" (\x22 is a double quote) before the next '<'.
                scope.StartLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern(@"(<script(?![^>]*/>)(?![^>]*lang\s*=\s*((?:""(?!(?:vb(?:""|\s*>)|(?:[vV][bB][sS](?:""|cript"")))))[_0-9a-zA-Z]*(""|'))))((?=[^<]*?(type=\x22text/javascript\x22))(?=([^<]|<(?!/Script))*?type=\x22text/javascript\x22))"));
                scope.EndLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Regex, "ndServerStoragePath_ControlStock_PurchaseOrder", separatorType);
                // The end pattern consumes the whole closing tag up to its '>', and it shares
                // separatorType with the start token.
                scope.EndLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern(@"(</script[^>]*>)"));

                // Load child language and set transition
                lexicalState.Transition = new LexicalStateTransition(childLanguage, childLexer.DefaultLexicalState, FormServiceDeviceStream.Value);
            }
        }
        #endregion
    }
}
