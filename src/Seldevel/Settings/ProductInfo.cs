using Seldevel.Common;

namespace Seldevel.Settings
{
    /// <summary>The platform whose setting defaults apply: the running program's.</summary>
    public static class ProductInfo
    {
        public static ProductOS ProductOS => IxdaRex.PackageManager.ProductInfo.ProductOS;
    }
}
