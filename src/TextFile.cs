/*
 * Keeps one static function that formats a DateTime as a string; invoking it while null throws
 * NullReferenceException.
 */
namespace IxdaRex {
    using System;


    internal sealed class TextFile {
        
        internal static Func<DateTime, string> wrapperCount;
    }
}
