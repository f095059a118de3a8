/*
 * Keeps one assembly-wide static MailKit SmtpClient instance, which stays null until code assigns
 * it.
 */
namespace IxdaRex {
    using MailKit.Net.Smtp;


    internal sealed class XmlFileTokenVectorSettings {
        
        internal static SmtpClient wrapperCount;
    }
}
