/*
 * Three display choices numbered 0 to 2, with NotSpecified as the zero default.
 */
namespace MetaUI
{
    public enum DisplayFormat
    {
        NotSpecified,
        Milliseconds,
        DisplayTime,
    }
}
