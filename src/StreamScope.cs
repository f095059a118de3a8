using System;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The token a hub configuration link carries: the hub's address, this client's unique ID and
    /// its security key, and the role it configures (keywordsList = hub viewer, pathHandle = agent).
    /// A link reads scheme://uniqueID:securityKey@host:port/, scheme maghub or sentinel.
    /// </summary>
    public class StreamScope
    {
        public Uri MagHubServer { get; private set; }

        public string UniqueID { get; private set; }

        public string SecurityKey { get; private set; }

        public ReferenceEditor Mode { get; private set; }

        /// <summary>
        /// Parses a configuration link; false (and a null token) when it is missing or malformed.
        /// </summary>
        public static bool IncreaseActivity(string url, out StreamScope token)
        {
            token = null;
            Protocol.ProtocolUri protocolUri;
            if (string.IsNullOrEmpty(url) || !Protocol.ProtocolUri.TryParse(url, out protocolUri))
                return false;

            var uri = protocolUri.Uri;
            var credentials = Uri.UnescapeDataString(uri.UserInfo).Split(new[] { ':' }, 2);
            if (credentials.Length != 2 || credentials[0].Length == 0 || string.IsNullOrEmpty(uri.Host) || uri.Port <= 0)
                return false;

            token = new StreamScope
            {
                MagHubServer = new UriBuilder(Uri.UriSchemeHttp, uri.Host, uri.Port).Uri,
                UniqueID = credentials[0],
                SecurityKey = credentials[1],
                Mode = protocolUri.Mode == Protocol.Mode.MagnetoCloud ? ReferenceEditor.keywordsList : ReferenceEditor.pathHandle
            };
            return true;
        }

        public static bool operator ==(StreamScope a, StreamScope b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Mode == b.Mode && a.MagHubServer == b.MagHubServer && a.UniqueID == b.UniqueID && a.SecurityKey == b.SecurityKey;
        }

        public static bool operator !=(StreamScope a, StreamScope b) => !(a == b);

        public override bool Equals(object obj) => this == obj as StreamScope;

        public override int GetHashCode() => (UniqueID ?? string.Empty).GetHashCode() ^ (int)Mode;
    }
}
