namespace IxdaRex
{
    internal sealed class PaneScopeStreamSettings
    {
        internal static MenuItemCollection currentWrapper;
    }
}
