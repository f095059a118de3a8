// Stand-in for the token types of ActiproSoftware.Text.Lexing (Actipro text model, served by no registry).
namespace ActiproSoftware.Text.Lexing
{
    public interface IToken
    {
        string Key { get; }

        int StartOffset { get; }

        int EndOffset { get; }
    }

    public interface ILexer
    {
        string Key { get; }
    }

    public interface IMergableLexer : ILexer
    {
    }

    public interface IMergableToken : IToken
    {
        IMergableLexer Lexer { get; }
    }

    public class Token : IToken
    {
        public Token(string key, int startOffset, int endOffset)
        {
            Key = key;
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public string Key { get; }

        public int StartOffset { get; }

        public int EndOffset { get; }
    }
}
