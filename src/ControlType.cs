using Seldevel.Settings;

namespace IxdaRex
{
    sealed class ControlType
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static GeneralSettingsChangedHandler SplitSymbol(object wrapperCount)
        {
            return (GeneralSettingsChangedHandler)wrapperCount;
        }
    }

}
