/*
 * Result of a license key entitlement check: Success starts false and both strings start null
 * until set.
 */
namespace MagHubShared.Messaging.Messages
{
    public class LicenseKeyEntitlementResponse
    {
        public LicenseKeyEntitlementResponse()
        {

        }
        public bool Success { get; set; } = false;
        public string ErrorMessage { get; set; } = null;
        public string MagnetoConfigUrl { get; set; } = null;
    }
}
