// Stand-in for ActiproSoftware.Text.ITextSnapshotReader (Actipro text model, served by no registry): reads a
// snapshot token by token from an offset, forwards or backwards. With no language lexer behind it, a token is a run
// of word characters ("Identifier"), of white space ("Whitespace"), or one other character ("Punctuation").
using ActiproSoftware.Text.Lexing;

namespace ActiproSoftware.Text
{
    public interface ITextSnapshotReader
    {
        int Offset { get; set; }

        string TokenText { get; }

        IToken ReadToken();

        IToken ReadTokenReverse();

        bool ReadCharacterReverseThrough(char character);
    }

    public class TextSnapshotReader : ITextSnapshotReader
    {
        readonly string text;

        public TextSnapshotReader(ITextSnapshot snapshot, int offset)
        {
            text = snapshot.Text;
            Offset = offset;
        }

        public int Offset { get; set; }

        public string TokenText { get; private set; }

        public IToken ReadToken()
        {
            if (Offset >= text.Length)
            {
                return null;
            }
            int start = Offset, end = Offset + 1;
            while (end < text.Length && Kind(text[end]) == Kind(text[start]) && Kind(text[start]) != 2)
            {
                end++;
            }
            return Read(start, end, end);
        }

        public IToken ReadTokenReverse()
        {
            if (Offset <= 0)
            {
                return null;
            }
            int end = Offset, start = Offset - 1;
            while (start > 0 && Kind(text[start - 1]) == Kind(text[end - 1]) && Kind(text[end - 1]) != 2)
            {
                start--;
            }
            return Read(start, end, start);
        }

        public bool ReadCharacterReverseThrough(char character)
        {
            while (Offset > 0)
            {
                Offset--;
                if (text[Offset] == character)
                {
                    return true;
                }
            }
            return false;
        }

        IToken Read(int start, int end, int next)
        {
            Offset = next;
            TokenText = text.Substring(start, end - start);
            string key = Kind(text[start]) == 0 ? "Identifier" : Kind(text[start]) == 1 ? "Whitespace" : "Punctuation";
            return new Token(key, start, end);
        }

        static int Kind(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' ? 0 : char.IsWhiteSpace(c) ? 1 : 2;
        }
    }
}
