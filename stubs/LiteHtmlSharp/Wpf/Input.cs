// Stand-in for LiteHtmlSharp.Wpf.Input and InputList (the LiteHtmlSharp library is served by no registry): the
// WPF controls that stand in a page for its <input> elements, found by their id.
using System.Collections.Generic;
using System.Windows.Controls;

namespace LiteHtmlSharp.Wpf
{
    public class Input
    {
        public string TagID { get; set; }

        public TextBox TextBox { get; set; }

        public Button Button { get; set; }
    }

    public class InputList : List<Input>
    {
        public Input GetInputByTagID(string tagID)
        {
            return Find(input => input.TagID == tagID);
        }
    }
}
