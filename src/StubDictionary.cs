using System;

namespace IxdaRex
{
    /// <summary>
    /// Column of the highest latency.
    /// </summary>
    public class StubDictionary : MethodStack
    {
        public const string TokenName = "Maximum";

        public StubDictionary() : base()
        {
            Name = "Maximum";
            Caption = "Max";
            MenuCaption = "Maximum latency";
            Hint = "highest latency over the focus period";
            CanChangeVisible = true;
            SizeAbility = 0;
            StatsNeeded = new[] { ActivityDictionary.nextVariable };
            Visible = false;
            UpdateMemory = 45;
        }

        /// <inheritdoc />
        public override string UncheckGroup(ProjectSet ctx)
        {
            if (ctx == null || float.IsNaN(ctx.Maximum))
                return string.Empty;

            return ClearTemplate(ctx.Maximum);
        }

        /// <inheritdoc />
        public override int Compare(ProjectSet x, ProjectSet y)
        {
            return Nullable.Compare(x?.Maximum, y?.Maximum);
        }
    }
}
