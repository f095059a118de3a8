/*
 * Provides helpers that test a license's mode and map modes to label resource keys. The IsFree
 * overloads accept a delegate that is called once, a mode value, or a license. The label methods
 * share GetModeLabel and pick the effective or entitled mode and a local-install variant.
 * BuildLicenseKeyLink starts from a configured path and substitutes the license key code only when
 * one is present.
 */
using System;
using Seldevel.Licensing;

namespace IxdaRex
{
    public static class PcitureProvider
    {
        public static bool IsFree(this System.Func<LicenseStatusMode> statsError)
            => statsError() == LicenseStatusMode.Free;

        public static bool IsFree(this LicenseStatusMode req)
            => req == LicenseStatusMode.Free;

        public static bool IsFree(ILicense opts)
            => opts.EffectiveMode == LicenseStatusMode.Free;

        public static bool IsProfessional(ILicense opts)
            => opts.EffectiveMode == LicenseStatusMode.Professional;

        public static bool IsStandard(ILicense opts)
            => opts.EffectiveMode == LicenseStatusMode.Standard;

        public static bool IsCloudConnectEnabled(ILicense opts)
            => opts.CloudConnectEnabled;

        /// <summary>
        /// Only Standard has a separate local-install key, and any unlisted mode falls through to
        /// licAppLabelStrExc. Example: Standard with isLocalInstall true gives
        /// licAppLabelStrDesktop.
        /// </summary>
        static string GetModeLabel(LicenseStatusMode mode, bool isLocalInstall)
        {
            switch (mode)
            {
                case LicenseStatusMode.Free:
                    return "licAppLabelStrFree";
                case LicenseStatusMode.Professional:
                    return "licAppLabelStrPro";
                case LicenseStatusMode.Standard:
                    return isLocalInstall ? "licAppLabelStrDesktop" : "licAppLabelStrStd";
            }
            return "licAppLabelStrExc";
        }

        public static string GetEffectiveModeLabel(this ILicense license)
            => GetModeLabel(license.EffectiveMode, false);

        public static string GetEffectiveModeLocalLabel(this ILicense license)
            => GetModeLabel(license.EffectiveMode, true);

        public static string GetEntitledModeLabel(this ILicense license)
            => GetModeLabel(license.EntitledMode, false);

        public static string GetEntitledModeLocalLabel(this ILicense license)
            => GetModeLabel(license.EntitledMode, true);

        public static string BuildLicenseKeyLink(this ILicense opts)
        {
            var updateMsg = OptionsManager.pathHandle;

            // With a null or empty key code, the configured path is returned unchanged.
            if (!String.IsNullOrEmpty(opts.LicenseKeyCode))
            {
                updateMsg = ConnectionConverter.ReduceMethod(updateMsg, "_activeSpec", opts.LicenseKeyCode);
            }

            return updateMsg;
        }
    }
}
