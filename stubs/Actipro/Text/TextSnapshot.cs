// Stand-in for ActiproSoftware.Text.ITextSnapshot and its implementation (Actipro text model, served by no
// registry): the text of a document at one moment, with its lines, offset/position conversion and a token reader.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text.Lexing;

namespace ActiproSoftware.Text
{
    public interface ITextSnapshot
    {
        ITextDocument Document { get; }

        string Text { get; }

        IList<string> Lines { get; }

        int PositionToOffset(TextPosition position);

        TextPosition OffsetToPosition(int offset);

        ITextSnapshotReader GetReader(int offset);
    }

    public interface ITextDocument
    {
        ITextSnapshot CurrentSnapshot { get; }
    }

    public class TextSnapshot : ITextSnapshot
    {
        readonly int[] lineStarts;

        public TextSnapshot(ITextDocument document, string text)
        {
            Document = document;
            Text = text ?? "";
            Lines = Text.Split('\n');
            lineStarts = new int[Lines.Count];
            for (int i = 1; i < lineStarts.Length; i++)
            {
                lineStarts[i] = lineStarts[i - 1] + Lines[i - 1].Length + 1;
            }
        }

        public ITextDocument Document { get; }

        public string Text { get; }

        public IList<string> Lines { get; }

        public int PositionToOffset(TextPosition position)
        {
            int line = Math.Max(0, Math.Min(position.Line, lineStarts.Length - 1));
            return lineStarts[line] + Math.Max(0, Math.Min(position.Character, Lines[line].Length));
        }

        public TextPosition OffsetToPosition(int offset)
        {
            int line = lineStarts.Length - 1;
            while (line > 0 && lineStarts[line] > offset)
            {
                line--;
            }
            return new TextPosition(line, offset - lineStarts[line]);
        }

        public ITextSnapshotReader GetReader(int offset)
        {
            return new TextSnapshotReader(this, offset);
        }
    }
}
