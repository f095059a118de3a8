/*
 * Seventeen setting value kinds numbered 0 to 16; None is 0, so a field that is never set reads as
 * None.
 */
namespace MetaUI
{
    public enum MetaSettingType
    {
        None,
        String,
        Bool,
        Int16,
        Int32,
        Int64,
        UInt16,
        UInt32,
        UInt64,
        Float,
        Double,
        Decimal,
        DateTime,
        Timespan,
        List,
        Guid,
        Byte
    }
}
