/*
 * Declares a contract exposing a JSEngine resolver and a LiteHtmlSharp container, plus
 * script-taking and parameterless operations.
 */
namespace IxdaRex {
    public interface MenuItemSerializer {
        void DetachControl(string script);
        ClientResolver JSEngine { get; }
        LiteHtmlSharp.Container LiteHtmlContainer { get; }

        void OrderSymbol();
    }
}
