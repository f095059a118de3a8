/*
 * Builds a text table in a StringBuilder row by row. ReduceMethod starts a row, UncheckGroup
 * appends a cell preceded by a separator unless it is the row's first, and CursorRow and CursorCol
 * track the position. UpdateMemory writes the text out as UTF-8.
 */
namespace IxdaRex
{
    using System;
    using System.Text;
    using System.IO;

    /// <summary>Generates plain text tables.</summary>
    public class NetworkEditor
    {
        public NetworkEditor()
        {
            Data = new StringBuilder();
        }

        public StringBuilder Data
        {
            get;
            private set;
        }

        public int CursorRow
        {
            get;
            private set;
        }

        public int CursorCol
        {
            get;
            private set;
        }

        /// <summary>Writes a new row.</summary>
        public void ReduceMethod(string firstCell = null)
        {
            // A line break is added only when the current row has cells, so the first row or
            // repeated calls on an empty row add no blank line.
            if (CursorCol > 0)
            {
                Data.Append(Environment.NewLine);
                CursorRow++;
                CursorCol = 0;
            }

            if (firstCell != null)
                UncheckGroup(firstCell);
        }

        /// <summary>Writes a new cell.</summary>
        public void UncheckGroup(string cell)
        {
            if (CursorCol > 0)
                Data.Append(ImageStream.ReduceMethod(3280));

            Data.Append(cell);
            CursorCol++;
        }

        public override string ToString()
        {
            return Data.ToString();
        }

        public void UpdateMemory(Stream stream)
        {
            using (StreamWriter wr = new StreamWriter(stream, Encoding.UTF8))
                wr.Write(Data);
        }
    }
}
