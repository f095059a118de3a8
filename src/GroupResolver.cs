using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;


//
// resolver的几种设计方法
// 1. <hostname>
// 2. <ipv4-address>
// 3. <ipv6-address>
// 4. @ipv4:<hostname>
// 5. @ipv6:<hostname>
// 6. ipv4 <hostname>
// 7. ipv6 <hostname>
// Note that the difference between 2, and the others is that there is no hostname associated with that
// resolvers address.

namespace IxdaRex
{
    /// <summary>
    /// Stores the name, ip address and directive, generally for trouble shooting purposes.
    /// </summary>
    public class GroupResolver
    {
        const string Ipv4Prefix = "ipv4:"; // Prefix for an ipv4 address
        const string Ipv6Prefix = "ipv6:"; // Prefix for an ipv6 address

        private string hostname;
        private ClientDictionary ipDirective;
        private IPAddress ipAddress;
        private string alias;


        public GroupResolver()
        {
            ;
        }

        /// <summary>
        /// This returns a <see cref="string"/> that indicates the direction this <see cref="GroupResolver"/> must be reached.
        /// </summary>
        public string SplitSymbol
        {
            get
            {
                // Chosen by whether IPDirective is addressAvailable; any other value, the default
                // included, gives the second string.
                return (this.IPDirective == ClientDictionary.addressAvailable) ?
                    MemoryTree.SplitSymbol(63506) :
                    MemoryTree.SplitSymbol(63495);
            }
        }


        /// <summary>
        /// Returns a <see cref="string"/> that implies this type.
        /// </summary>
        /// <returns>A <see cref="string"/> that can be shown.</returns>
        public string LoadConnection
        {
            get
            {
                string resolved_name = string.Empty;
                // A set IP address, other than IPAddress.None, takes priority over the hostname,
                // and its alias is appended when present.
                if (this.IPAddress != null)
                {

                    if (!this.IPAddress.Equals(IPAddress.None))
                    {

                        resolved_name = this.IPAddress.ToString();
                        if (!string.IsNullOrEmpty(this.Alias))
                        {

                            resolved_name = MenuItemStack.SplitSymbol(resolved_name, MemoryTree.SplitSymbol(10203), this.Alias);
                        }
                        return resolved_name;
                    }
                }

                // With no address, the hostname is shown, prefixed by the directive text only when
                // a directive was given.
                if (this.IPDirective != default(ClientDictionary))
                {
                    resolved_name = MenuInvoker.SplitSymbol(this.IPDirective == ClientDictionary.addressAvailable ? MemoryTree.SplitSymbol(63506) : MemoryTree.SplitSymbol(63495), this.Hostname);
                }
                else
                {
                    resolved_name = this.Hostname;
                }
                return resolved_name;
            }
        }

        /// <summary>
        /// Gets the hostname of this Resolver. If the Uri had an IP address component, or was the default loopback address and the IPDirective
        /// was Error then this value is Empty.
        /// </summary>
        public string Hostname
        {
            get
            {
                return hostname;
            }
            private set
            {
                this.hostname = value;
            }
        }


        /// <summary>
        /// Gets the IP directive to connect when both an address, and ip "hint" are given. This is a
        /// way to force ipv4 or ipv6 addressees and, if either version is not available an exception,
        /// raised is the contained hostname cannot be resolved using the directive provided.
        /// </summary>
        public ClientDictionary IPDirective
        {
            get
            {
                return this.ipDirective;
            }
            private set
            {
                this.ipDirective = value;
            }
        }


        /// <summary>
        /// This gets the <see cref="System.Net.Sockets.AddressFamily"/> for this <see cref="GroupResolver"/>.
        /// </summary>
        public AddressFamily RegisterIcon
        {
            get
            {
                // Maps the directive to an address family; no directive gives Unspecified.
                if (this.IPDirective == ClientDictionary.addressAvailable)
                    return AddressFamily.InterNetwork;
                else if (this.IPDirective == ClientDictionary.lockDisposed)
                    return AddressFamily.InterNetworkV6;

                return AddressFamily.Unspecified;
            }
        }


        /// <summary>
        /// Returns A XML like string representation of this uri.
        /// </summary>
        public string SelectVector
        {
            get
            {
                return (this.IPDirective == ClientDictionary.addressAvailable) ? MemoryTree.SplitSymbol(45324) : MemoryTree.SplitSymbol(45315);
            }
        }


        /// <summary>
        /// Returns this type with a Uri like syntax.
        /// </summary>
        /// <returns>A <see cref="Uri"/>.</returns>
        public Uri DeleteAddin
        {
            get
            {
                NameValueCollection queryString = new NameValueCollection();

                // Throws if IPAddress is null; SelectPackage always sets it, using None when there
                // is no address.
                if (!this.IPAddress.Equals(IPAddress.None))
                {
                    queryString.Add(MemoryTree.SplitSymbol(63517), this.IPAddress.ToString());
                    if (!string.IsNullOrEmpty(this.Alias))
                    {
                        queryString.Add(MemoryTree.SplitSymbol(63522), this.Alias);
                    }
                }
                else
                {
                    queryString.Add(MemoryTree.SplitSymbol(63533), this.Hostname);
                    if (this.IPDirective != default(ClientDictionary))
                    {
                        queryString.Add(MemoryTree.SplitSymbol(63550), this.IPDirective == ClientDictionary.addressAvailable ? MemoryTree.SplitSymbol(63580) : MemoryTree.SplitSymbol(63575));
                    }
                }

                return new Uri(MenuInvoker.SplitSymbol(MemoryTree.SplitSymbol(63585), MethodSerializer.LoadConnection(queryString)));
            }
        }


        /// <summary>
        /// Gets the IP address.
        /// </summary>
        public IPAddress IPAddress { get => ipAddress; set => ipAddress = value; }


        /// <summary>
        /// Gets the alias for this host.
        /// </summary>
        public string Alias { get => alias; private set => alias = value; }


        /// <summary>
        /// Returns a Resolver given a Uri String.
        /// </summary>
        /// <param name="uri">A Uri describing the sever.</param>
        /// <returns>An <see cref="GroupResolver"/>.</returns>
        public static GroupResolver SelectPackage(Uri uri)
        {
            GroupResolver resolver = new GroupResolver();
            NameValueCollection queryString = MethodSerializer.SplitSymbol(uri.Query);
            // A missing hostname becomes empty rather than null; an address that is present but
            // malformed makes IPAddress.Parse throw.
            resolver.Hostname = queryString[MemoryTree.SplitSymbol(63533)] ?? string.Empty;
            string ipText = queryString[MemoryTree.SplitSymbol(63517)];
            resolver.IPAddress = ipText != null ? IPAddress.Parse(ipText) : IPAddress.None;
            string version = queryString[MemoryTree.SplitSymbol(63550)];
            if (version != null)
            {

                // The version is lower-cased first, so matching ignores case. An unknown value
                // leaves the directive at its default.
                version = version.ToLowerInvariant();
                if (ConnectionResolver.SplitSymbol(version, MemoryTree.SplitSymbol(63580)))
                {
                    resolver.IPDirective = ClientDictionary.addressAvailable;
                }
                else if (ConnectionResolver.SplitSymbol(version, MemoryTree.SplitSymbol(63575)))
                {
                    resolver.IPDirective = ClientDictionary.lockDisposed;
                }
            }

            resolver.Alias = queryString[MemoryTree.SplitSymbol(63522)];
            return resolver;
        }


        /// <summary>
        /// Returns a Resolver given a unknown string format.
        /// </summary>
        /// <param name="text">A Uri describing the sever.</param>
        /// <returns>An <see cref="GroupResolver"/>.</returns>
        public static GroupResolver SelectPackage(string text)
        {
            // Backslashes are first trimmed from the ends only. One that is still inside the text
            // is rejected a few lines below.
            if (text.Contains('\\'))
            {
                text = text.Trim(new char[] { '\\' });
            }

            GroupResolver resolver = new GroupResolver();

            if (string.IsNullOrWhiteSpace(text))
                throw new FormSite(MemoryTree.SplitSymbol(63630), MemoryTree.SplitSymbol(63645));

            if (text.Contains('\\'))
                throw new FormSite(MemoryTree.SplitSymbol(63630), MemoryTree.SplitSymbol(63708));

            string directNameWithAlias = text;
            // Split with an empty separator array splits on any whitespace, so runs of spaces and
            // tabs are collapsed before the prefix check.
            directNameWithAlias = string.Join(MemoryTree.SplitSymbol(10203), directNameWithAlias.Split(new char[0], StringSplitOptions.RemoveEmptyEntries));
            if (directNameWithAlias.ToLowerInvariant().StartsWith(MemoryTree.SplitSymbol(63506)))
            {

                // Drops exactly five characters, the length of the directive prefix, then trims
                // the space after it.
                directNameWithAlias = directNameWithAlias.Remove(0, 5).Trim();
                resolver.IPDirective = ClientDictionary.addressAvailable;
            }
            else if (directNameWithAlias.ToLowerInvariant().StartsWith(MemoryTree.SplitSymbol(63495)))
            {

                directNameWithAlias = directNameWithAlias.Remove(0, 5).Trim();
                resolver.IPDirective = ClientDictionary.lockDisposed;
            }

            resolver.Alias = "";
            // Only the first space separates name from alias; the rest stays in the alias.
            if (directNameWithAlias.Count(ch => ch == ' ') > 0)
            {
                //Split by space to get the alias.
                string[] parts = directNameWithAlias.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                directNameWithAlias = parts[0].Trim();
                resolver.Alias = parts[1].Trim();
            }
            
            // Everything after the first '@' is kept; with more than one '@', text after the
            // second is dropped.
            if (directNameWithAlias.Contains('@'))
                directNameWithAlias = directNameWithAlias.Split(new char[] { '@' })[1].Trim();
            Uri uri;

            if (Uri.TryCreate(directNameWithAlias, UriKind.RelativeOrAbsolute, out uri) == false)
                throw new FormSite(MemoryTree.SplitSymbol(63630), string.Format(MemoryTree.SplitSymbol(63739), directNameWithAlias));

            // We have to decide if the dataSource is an absolute or a relative uri. If it is relative then there is no
            // host for this address.
            string metricsLink = uri.IsAbsoluteUri ? uri.Host : uri.OriginalString;
            if (!string.IsNullOrWhiteSpace(metricsLink))
            {
                directNameWithAlias = metricsLink;
            }

            IPAddress parsedIP;
            if (IPAddress.TryParse(directNameWithAlias, out parsedIP))
            {
                // The any and none addresses of either family are rejected, because they name no
                // reachable host.
                if (parsedIP.AddressFamily == AddressFamily.InterNetwork && (parsedIP.Equals(IPAddress.Any) || parsedIP.Equals(IPAddress.None))
                    || parsedIP.AddressFamily == AddressFamily.InterNetworkV6 && (parsedIP.Equals(IPAddress.IPv6Any) || parsedIP.Equals(IPAddress.IPv6None)))
                    throw new FormSite(MemoryTree.SplitSymbol(63630), MemoryTree.SplitSymbol(63822));

                resolver.IPAddress = parsedIP;
                resolver.Hostname = string.Empty;

                // A literal address cannot take a version directive, so the combination is
                // rejected.
                if (resolver.IPDirective != default(ClientDictionary))
                    throw new FormSite(MemoryTree.SplitSymbol(63630), string.Format(MemoryTree.SplitSymbol(63891), resolver.SplitSymbol));
            }
            else
            {
                resolver.Hostname = directNameWithAlias.Trim(new char[] { '\\' });
                resolver.IPAddress = IPAddress.None;

                // An alias is allowed only with a literal address; a hostname with an alias is
                // rejected.
                if (!string.IsNullOrEmpty(resolver.Alias))
                    throw new FormSite(MemoryTree.SplitSymbol(63630), string.Format(MemoryTree.SplitSymbol(64055), resolver.Alias, directNameWithAlias));
            }



            return resolver;
        }
    }
}
