// Stand-in for ActiproSoftware.Text.TextPosition (Actipro text model, served by no registry): a zero-based line and
// character; DisplayLine and DisplayCharacter are the one-based numbers shown to the user.
namespace ActiproSoftware.Text
{
    public struct TextPosition
    {
        public TextPosition(int line, int character)
        {
            Line = line;
            Character = character;
        }

        public int Line { get; }

        public int Character { get; }

        public int DisplayLine
        {
            get { return Line + 1; }
        }

        public int DisplayCharacter
        {
            get { return Character + 1; }
        }
    }
}
