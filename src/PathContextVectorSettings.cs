/*
 * Keeps one assembly-wide static sequence of SmtpAttachment values, which starts out null.
 */
namespace IxdaRex {
    using System.Collections.Generic;
    using Seldevel.Alerts;


    internal sealed class PathContextVectorSettings {
        
        internal static IEnumerable<SmtpAttachment> wrapperCount;
    }
}
