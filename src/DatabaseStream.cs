/*
 * Configures a MemoryStack subclass whose caption, menu caption, hint, needed stats and icon
 * depend on whether the mode is StubType.addressAvailable. It renders each ProjectSet's Hop as
 * text and orders ProjectSet pairs by three status fields in turn.
 */
using System;
using Seldevel.Controller;

namespace IxdaRex
{
    public class DatabaseStream : MemoryStack
    {
        public const string wrapperCount = "Hop";

        public DatabaseStream(StubType mode)
        {
            Name = MemoryTree.SplitSymbol(11966);
            Caption = mode == StubType.addressAvailable ? MemoryTree.SplitSymbol(11966) : MemoryTree.SplitSymbol(58020);
            MenuCaption = mode == StubType.addressAvailable ? MemoryTree.SplitSymbol(11966) : MemoryTree.SplitSymbol(58020);
            Hint = mode == StubType.addressAvailable ? MemoryTree.SplitSymbol(58080) : MemoryTree.SplitSymbol(58033);
            CanChangeVisible = false;
            SizeAbility = 0f;
            // addressAvailable needs two stats; any other mode also needs a middle one, giving
            // three.
            StatsNeeded = mode == StubType.addressAvailable ? new[]
            {
                MemoryTree.SplitSymbol(13630),
                MemoryTree.SplitSymbol(58212)
            } : new string[]
            {
                MemoryTree.SplitSymbol(13630),
                MemoryTree.SplitSymbol(58181),
                MemoryTree.SplitSymbol(58212)
            };
            Visible = true;
            RegisterIcon = mode == StubType.addressAvailable ? 55 : 60;
        }

        public override string LoadConnection(ProjectSet target)
        {
            // A null target yields an empty string instead of throwing.
            return target?.Hop.ToString() ?? string.Empty;
        }

        public override int Compare(ProjectSet x, ProjectSet y)
        {
            // Nullable.Compare ranks null before any value, so a null ProjectSet or unset status
            // sorts first; later fields only break ties.
            var num = Nullable.Compare(x?.CollectorStatus, y?.CollectorStatus);
            if (num == 0)
            {
                num = Nullable.Compare(x?.HasTimegraph, y?.HasTimegraph);
            }
            if (num == 0)
            {
                num = Nullable.Compare(x?.HasAlert, y?.HasAlert);
            }
            return num;
        }
    }
}
