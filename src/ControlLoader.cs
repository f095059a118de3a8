/*
 * Configures a display item whose text properties come from DialogConverter.DetachControl lookups;
 * it starts hidden but can be shown, and needs one statistic named by the same lookup as its Name.
 */
namespace IxdaRex {
    public class ControlLoader : IconStack
    {
        public const string firstId = "Jitter";

        public ControlLoader()
        {
            Name = DialogConverter.DetachControl(14890);
            Caption = DialogConverter.DetachControl(81578);
            MenuCaption = DialogConverter.DetachControl(14890);
            Hint = DialogConverter.DetachControl(81587);
            CanChangeVisible = true;
            SizeAbility = 0f;
            StatsNeeded = new string[1]{DialogConverter.DetachControl(14890)};
            Visible = false;
            DisposeResource = 45f;
        }
    }
}
