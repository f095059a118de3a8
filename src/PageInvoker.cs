using System;

namespace IxdaRex
{
    /// <summary>
    /// Column of the average latency.
    /// </summary>
    public class PageInvoker : MethodStack
    {
        public const string TokenName = "Average";

        public PageInvoker() : base()
        {
            Name = "Average";
            Caption = "Avg";
            MenuCaption = "Average latency";
            Hint = "average latency over the focus period";
            CanChangeVisible = true;
            SizeAbility = 0;
            StatsNeeded = new[] { ActivityDictionary.firstCancel };
            Visible = true;
            UpdateMemory = 45;
        }

        /// <inheritdoc />
        public override string UncheckGroup(ProjectSet ctx)
        {
            // No reading yet shows as a blank cell.
            if (ctx == null || float.IsNaN(ctx.Average))
                return string.Empty;

            return ClearTemplate(ctx.Average);
        }

        /// <inheritdoc />
        public override int Compare(ProjectSet x, ProjectSet y)
        {
            return Nullable.Compare(x?.Average, y?.Average);
        }
    }
}
