using System;

namespace IxdaRex
{
    /// <summary>
    /// Column of the packets the hop did not answer.
    /// </summary>
    public class FunctionDesigner : MethodStack
    {
        public const string TokenName = "Err";

        public FunctionDesigner() : base()
        {
            Name = "Err";
            Caption = "Err";
            MenuCaption = "Lost packets";
            Hint = "packets this hop did not answer";
            CanChangeVisible = true;
            SizeAbility = 0;
            StatsNeeded = new[] { StatNames.LostPacketCount };
            Visible = false;
            UpdateMemory = 45;
        }

        /// <inheritdoc />
        public override string UncheckGroup(ProjectSet ctx)
        {
            // Zero shows as a blank cell.
            if (ctx != null && ctx.LostPacketCount > 0)
                return ctx.LostPacketCount.ToString();

            return string.Empty;
        }

        /// <inheritdoc />
        public override int Compare(ProjectSet x, ProjectSet y)
        {
            return Nullable.Compare(x?.LostPacketCount, y?.LostPacketCount);
        }
    }
}
