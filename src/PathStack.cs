/*
 * Classifies a license by its mode and builds display strings for it. Each predicate compares
 * EffectiveMode with one mode, or reads CloudConnectEnabled. The name methods all go through
 * GetModeName and choose between effective and entitled mode, and between two strings for
 * Standard.
 */
using System;
using Seldevel.Licensing;

namespace IxdaRex
{
    public static class PathStack
    {
        public static bool SplitSymbol(this Func<LicenseStatusMode> getMode)
        {
            return getMode() == LicenseStatusMode.Free;
        }

        public static bool SplitSymbol(this LicenseStatusMode mode)
        {
            return mode == LicenseStatusMode.Free;
        }

        public static bool SplitSymbol(ILicense license)
        {
            return license.EffectiveMode == LicenseStatusMode.Free;
        }

        public static bool LoadConnection(ILicense license)
        {
            return license.EffectiveMode == LicenseStatusMode.Professional;
        }

        public static bool RegisterIcon(ILicense license)
        {
            return license.EffectiveMode == LicenseStatusMode.Standard;
        }

        public static bool SelectVector(ILicense license)
        {
            return license.CloudConnectEnabled;
        }

        /// <summary>
        /// Only Standard has an alternate string; Professional and Free ignore useAlternate. Any
        /// other mode falls through to a default string.
        /// </summary>
        static string GetModeName(LicenseStatusMode mode, bool useAlternate)
        {
            switch (mode)
            {
                case LicenseStatusMode.Standard:
                    return useAlternate ? MemoryTree.SplitSymbol(48428) : MemoryTree.SplitSymbol(48411);
                case LicenseStatusMode.Professional:
                    return MemoryTree.SplitSymbol(48404);
                case LicenseStatusMode.Free:
                    return MemoryTree.SplitSymbol(48395);
            }

            return MemoryTree.SplitSymbol(48435);
        }

        public static string SelectPackage(this ILicense license)
        {
            return GetModeName(license.EffectiveMode, false);
        }

        public static string CleanIcon(this ILicense license)
        {
            return GetModeName(license.EffectiveMode, true);
        }

        /// <summary>
        /// Reads EntitledMode rather than EffectiveMode, so its result can differ from
        /// SelectPackage.
        /// </summary>
        public static string ClearStream(this ILicense license)
        {
            return GetModeName(license.EntitledMode, false);
        }

        public static string AddPciture(this ILicense license)
        {
            return GetModeName(license.EntitledMode, true);
        }

        /// <summary>
        /// Starts from OptionsManager.pathHandle and appends a separator and the key code only when
        /// a key code is present. Otherwise the base text is returned alone.
        /// </summary>
        public static string ListPane(this ILicense license)
        {
            var basePrice = OptionsManager.pathHandle;
            if (!string.IsNullOrEmpty(license.LicenseKeyCode))
            {
                basePrice += MemoryTree.SplitSymbol(48450) + license.LicenseKeyCode;
            }

            return basePrice;
        }
    }
}
