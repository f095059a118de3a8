// Stand-in for Actipro's XML and JavaScript language add-ons (ActiproSoftware.Text.Languages.*, served by no
// registry): each language comes with a dynamic lexer of its own key, to which the program adds states.
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Lexing;
using ActiproSoftware.Text.Lexing.Implementation;

namespace ActiproSoftware.Text.Languages.Xml.Implementation
{
    public class XmlSyntaxLanguage : SyntaxLanguage
    {
        public XmlSyntaxLanguage() : base("Xml")
        {
            RegisterService<ILexer>(new DynamicLexer { Key = "Xml" });
        }
    }
}

namespace ActiproSoftware.Text.Languages.JavaScript.Implementation
{
    public class JavaScriptSyntaxLanguage : SyntaxLanguage
    {
        public JavaScriptSyntaxLanguage() : base("JavaScript")
        {
            RegisterService<ILexer>(new DynamicLexer { Key = "JavaScript" });
        }
    }
}

namespace ActiproSoftware.Text.Languages.JavaScript
{
    // The program imports this namespace but uses no type of it.
    internal static class NamespaceMarker { }
}
