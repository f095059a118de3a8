using System;

namespace IxdaRex
{
    /// <summary>
    /// Column of the packets sent to the hop.
    /// </summary>
    public class ComponentInvoker : MethodStack
    {
        public const string TokenName = "Count";

        public ComponentInvoker() : base()
        {
            Name = "Count";
            Caption = "Count";
            MenuCaption = "Count";
            Hint = "packets sent to this hop";
            CanChangeVisible = true;
            SizeAbility = 0;
            StatsNeeded = new[] { StatNames.AllPackets };
            Visible = true;
            UpdateMemory = 50;
        }

        /// <inheritdoc />
        public override string UncheckGroup(ProjectSet ctx)
        {
            // Rows without a host show no count.
            if (ctx == null || ctx.Host?.IsEmpty() != false)
                return string.Empty;

            return ctx.TotalPacketCount.ToString();
        }

        /// <inheritdoc />
        public override int Compare(ProjectSet x, ProjectSet y)
        {
            return Nullable.Compare(x?.TotalPacketCount, y?.TotalPacketCount);
        }
    }
}
