namespace IxdaRex
{
    /// <summary>
    /// Column of the configuration the row's trace uses; summaries only.
    /// </summary>
    public class DomainStack : MethodStack
    {
        public const string TokenName = "ConfigName";

        public DomainStack() : base()
        {
            Name = "ConfigName";
            Caption = "Configuration";
            MenuCaption = "Configuration";
            Hint = "the configuration of this target's trace";
            CanChangeVisible = true;
            SizeAbility = 1.5f;
            StatsNeeded = new[] { ActivityDictionary.pathHandle };
            Visible = true;
            UpdateMemory = 120;
            GridType = StubType.lockDisposed;
        }

        /// <inheritdoc />
        public override string UncheckGroup(ProjectSet ctx)
        {
            return ctx?.ConfigName ?? string.Empty;
        }

    }
}
