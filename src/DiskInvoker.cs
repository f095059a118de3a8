using System;

namespace IxdaRex
{
    /// <summary>
    /// Column of the lowest latency.
    /// </summary>
    public class DiskInvoker : MethodStack
    {
        public const string TokenName = "Minimum";

        public DiskInvoker() : base()
        {
            Name = "Minimum";
            Caption = "Min";
            MenuCaption = "Minimum latency";
            Hint = "lowest latency over the focus period";
            CanChangeVisible = true;
            SizeAbility = 0;
            StatsNeeded = new[] { ActivityDictionary.managerEnabled };
            Visible = true;
            UpdateMemory = 45;
        }

        /// <inheritdoc />
        public override string UncheckGroup(ProjectSet ctx)
        {
            if (ctx == null || float.IsNaN(ctx.Minimum))
                return string.Empty;

            return ClearTemplate(ctx.Minimum);
        }

        /// <inheritdoc />
        public override int Compare(ProjectSet x, ProjectSet y)
        {
            return Nullable.Compare(x?.Minimum, y?.Minimum);
        }
    }
}
