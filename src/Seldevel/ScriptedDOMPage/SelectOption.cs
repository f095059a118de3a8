namespace Seldevel.ScriptedDOMPage
{
    /// <summary>
    /// One option of a select control as its markup attributes give it.
    /// </summary>
    public class SelectOption
    {
        public SelectOption(bool disabled, string text, bool selected, string value)
        {
            Disabled = disabled;
            Text = text;
            Selected = selected;
            Value = value;
        }

        public bool Disabled { get; private set; }

        public string Text { get; private set; }

        public bool Selected { get; private set; }

        public string Value { get; private set; }

        /// <summary>
        /// Selection is not compared.
        /// </summary>
        public bool AreSame(SelectOption opt)
        {
            return opt.Disabled == Disabled && opt.Text == Text && opt.Value == Value;
        }
    }
}
