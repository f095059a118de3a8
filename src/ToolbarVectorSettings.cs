/*
 * Keeps one assembly-wide static MailKit ITransferProgress reference, which stays null until code
 * assigns it.
 */
namespace IxdaRex {
    using MailKit;


    internal sealed class ToolbarVectorSettings {
        
        internal static ITransferProgress wrapperCount;
    }
}
