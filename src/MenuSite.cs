using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Languages.JavaScript.Implementation;
using ActiproSoftware.Text.Languages.Xml.Implementation;
using ActiproSoftware.Text.Lexing;
using ActiproSoftware.Text.Lexing.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using System.Windows.Media;

namespace IxdaRex
{
	/// <summary>
	/// XML language that hands the text inside marked data sections to the JavaScript lexer, so
	/// those sections get script highlighting while the rest stays XML.
	/// </summary>
	internal class MenuSite : XmlSyntaxLanguage
	{
		public MenuSite() : base()
		{
			// Both lexers come from the same helper so the XML lexer can be edited below and the
			// JavaScript lexer's default state can serve as the transition target.
			var lexer = PluginListStreamSettings.ClearTextFile(this.GetLexer());
			JavaScriptSyntaxLanguage javaScriptLanguage = new JavaScriptSyntaxLanguage();
			var javaScriptLexer = PluginListStreamSettings.ClearTextFile(javaScriptLanguage.GetLexer());
			// The ambient registry is a process-wide singleton, so the classification type may
			// already exist from an earlier instance; look it up by key first.
			IClassificationType classificationType = ((IClassificationTypeRegistry)AmbientHighlightingStyleRegistry.Instance)[StoreTree.ClearTextFile(120978)];
			// Register only when missing, because registering the same key twice in the shared
			// registry would clash. Every later instance reuses the first registration and its
			// style.
			if (classificationType == null)
			{
				classificationType = new ClassificationType(StoreTree.ClearTextFile(120978), StoreTree.ClearTextFile(121011));
				// Black text on an opaque (alpha 255) yellowish background, (255, 238, 98), marks
				// the section delimiters.
				AmbientHighlightingStyleRegistry.Instance.Register(classificationType, new HighlightingStyle(Brushes.Black, new SolidColorBrush(Color.FromArgb(byte.MaxValue, byte.MaxValue, 238, 98))));
			}
			// The batch defers the lexer's rebuild until disposal, so the states, scope and
			// transition below take effect together instead of leaving a half-built state visible.
			using (lexer.CreateChangeBatch())
			{
				// Id 0 and the key come from the string table; the state's tokens default to the
				// key set on the next line.
				DynamicLexicalState jumpedState = new DynamicLexicalState(0, StoreTree.ClearTextFile(121048));
				jumpedState.DefaultTokenKey = StoreTree.ClearTextFile(121073);
				// The state must be in the lexer's collection as well as being a child of the
				// default state, or the transition cannot resolve it.
				lexer.LexicalStates.Add(jumpedState);
				// Inserting at index 0 makes this state be tried before the default state's other
				// children. Appending it would let the ordinary XML states claim the opening
				// delimiter first.
				lexer.DefaultLexicalState.ChildLexicalStates.Insert(0, jumpedState);
				DynamicLexicalScope scope = new DynamicLexicalScope();
				jumpedState.LexicalScopes.Add(scope);
				// The start and end delimiters are explicit (literal) patterns and take the
				// highlight classification registered above.
				scope.StartLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, StoreTree.ClearTextFile(121106), classificationType);
				scope.StartLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern(StoreTree.ClearTextFile(16673)));
				scope.EndLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, StoreTree.ClearTextFile(121159), classificationType);
				scope.EndLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern(StoreTree.ClearTextFile(16717)));
				// Between the delimiters, lexing continues in the JavaScript lexer's default state
				// and returns to XML at the end pattern.
				jumpedState.Transition = new LexicalStateTransition(javaScriptLanguage, javaScriptLexer.DefaultLexicalState, ComponentStreamStreamSettings.currentWrapper);
			}
		}
	}
}
