namespace IxdaRex
{
    /// <summary>
    /// Column of the agent (sentinel) that traces the row; summaries only.
    /// </summary>
    public class GroupToken : MethodStack
    {
        public const string TokenName = "Agent";

        public GroupToken() : base()
        {
            Name = "Agent";
            Caption = "Agent";
            MenuCaption = "Agent";
            Hint = "the agent that traces this target";
            CanChangeVisible = true;
            SizeAbility = 1.5f;
            StatsNeeded = new[] { ActivityDictionary.userData };
            Visible = true;
            UpdateMemory = 50;
            GridType = StubType.lockDisposed;
        }

        /// <inheritdoc />
        public override string UncheckGroup(ProjectSet ctx)
        {
            // No agent name means the trace runs on this machine.
            if (ctx == null)
                return string.Empty;

            return string.IsNullOrEmpty(ctx.SentinelName) ? "Local Machine" : ctx.SentinelName;
        }

    }
}
