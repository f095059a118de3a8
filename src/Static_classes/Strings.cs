namespace IxdaRex.Static_classes
{
    /// <summary>
    /// Texts of the transport's socket events.
    /// </summary>
    internal static class Strings
    {
        internal const string ClientHandshake = "Client handshake: ";
        internal const string ClientNegAPISuccess = "negotiated API ";
        internal const string ClientHandshakeFail = "Message before handshake, handshake requested again";
    }
}
