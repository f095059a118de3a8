/*
 * Models a ping destination as either an IP address with an optional alias or a hostname with an
 * optional IP-version directive. Parse builds one from user text and FromUri builds one from a
 * pping query string. DisplayString and PingUri write it back out in those same two forms.
 * IPAddress.None marks "no address": Parse sets it for hostnames, FromUri sets it when the query
 * has no ip key, and DisplayString and PingUri branch on it to choose the hostname form.
 */
namespace IxdaRex {
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    
    
    public class AddressTuple {
        
        /// <summary>
        /// Both prefixes are five characters long, which Parse relies on when it strips them with
        /// Remove(0, 5).
        /// </summary>
        private const string IPv4Prefix = "ipv4:";
        
        private const string IPv6Prefix = "ipv6:";
        
        public AddressTuple() {
        }
        
        /// <summary>
        /// Only the pathHandle directive gives the ipv6 prefix; every other value, including None,
        /// gives the ipv4 prefix.
        /// </summary>
        public string IPVersionPrefix {
            get {
                if ((this.IPDirective != LineAttribute.pathHandle)) {
                    return IPv4Prefix;
                }
                else {
                    return IPv6Prefix;
                }
            }
        }
        
        public string DisplayString {
            get {
                string forcedString = string.Empty;
                // A null address is handled the same as IPAddress.None, so it falls through to the
                // hostname branches.
                if (((this.IPAddress != null) 
                            && !(this.IPAddress.Equals(IPAddress.None)))) {
                    forcedString = this.IPAddress.ToString();
                    if (!string.IsNullOrEmpty(this.Alias)) {
                        forcedString = string.Format("{0} {1}", forcedString, this.Alias);
                    }
                }
                else if ((this.IPDirective != LineAttribute.None)) {
                    forcedString = string.Format("{0}{1}", ((this.IPDirective == LineAttribute.pathHandle) 
                                    ? IPv6Prefix 
                                    : IPv4Prefix), this.Hostname);
                }
                else {
                    forcedString = this.Hostname;
                }
                return forcedString;
            }
        }
        
        public string Hostname { get; private set; }
        public LineAttribute IPDirective { get; private set; }
        public AddressFamily ForcedAddressFamily {
            get {
                // pathHandle maps here to InterNetworkV6, as Parse and DisplayString pair
                // pathHandle with the ipv6 prefix.
                if ((this.IPDirective == LineAttribute.pathHandle)) {
                    return AddressFamily.InterNetworkV6;
                }
                else if ((this.IPDirective == LineAttribute.userData)) {
                    return AddressFamily.InterNetwork;
                }
                return AddressFamily.Unspecified;
            }
        }
        
        /// <summary>
        /// Follows the same rule as IPVersionPrefix: force6 for pathHandle and force4 for any other
        /// directive, including None.
        /// </summary>
        public string ForceArgument {
            get {
                if ((this.IPDirective != LineAttribute.pathHandle)) {
                    return "force4";
                }
                else {
                    return "force6";
                }
            }
        }
        
        public Uri PingUri {
            get {
                NameValueCollection args = new NameValueCollection();
                if (!(this.IPAddress.Equals(IPAddress.None))) {
                    args.Add("ip", this.IPAddress.ToString());
                    if (!string.IsNullOrEmpty(this.Alias)) {
                        args.Add("alias", this.Alias);
                    }
                }
                else {
                    args.Add("host", this.Hostname);
                    if ((this.IPDirective != LineAttribute.None)) {
                        args.Add("ipVer", ((this.IPDirective == LineAttribute.pathHandle) 
                                        ? "ipv6" 
                                        : "ipv4"));
                    }
                }
                // Each key and value is percent-escaped, so a space or ampersand in an alias
                // cannot split the query.
                return new Uri(string.Format("pping:///?{0}", string.Join("&", args.AllKeys.Select(key => Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(args[key])))));
            }
        }
        
        public IPAddress IPAddress { get; set; }
        public string Alias { get; private set; }
        
        /// <summary>
        /// A missing host becomes an empty string and a missing alias stays null. A present ip
        /// value goes through IPAddress.Parse, which throws on malformed text.
        /// </summary>
        public static AddressTuple FromUri(Uri destinationUri) {
            AddressTuple newTuple = new AddressTuple();
            NameValueCollection queryString = System.Web.HttpUtility.ParseQueryString(destinationUri.Query);
            newTuple.Hostname = (queryString["host"] 
                        ?? string.Empty);
            string ipString = queryString["ip"];
            newTuple.IPAddress = ((ipString != null) 
                        ? IPAddress.Parse(ipString) 
                        : IPAddress.None);
            string ipVer = queryString["ipVer"];
            // The version text is lower-cased before matching; if it matches neither ipv6 nor
            // ipv4, IPDirective is not assigned.
            if (ipVer != null) {
                ipVer = ipVer.ToLowerInvariant();
                if (AspectTable.ReduceMethod(ipVer, "ipv6")) {
                    newTuple.IPDirective = LineAttribute.pathHandle;
                }
                else if (AspectTable.ReduceMethod(ipVer, "ipv4")) {
                    newTuple.IPDirective = LineAttribute.userData;
                }
            }
            newTuple.Alias = queryString["alias"];
            return newTuple;
        }
        
        public static AddressTuple Parse(string destination) {
            // Backslashes are trimmed only from the ends here, so a leading or trailing one is
            // dropped; one left inside the string is rejected a few steps later.
            if (destination.Contains('\\')) {
                destination = destination.Trim('\\');
            }
            AddressTuple parsedTuple = new AddressTuple();
            if (string.IsNullOrWhiteSpace(destination)) {
                throw new NodeSettings("dispatchList", "Destination string cannot be null or empty.");
            }
            if (destination.Contains('\\')) {
                throw new NodeSettings("dispatchList", "Destination string must not contain slashes '\\'");
            }
            string processedString = destination;
            // Splitting with null separators splits on any whitespace, and rejoining with single
            // spaces collapses runs, so "  a   b " becomes "a b".
            processedString = string.Join(" ", processedString.Split(((char[])(null)), StringSplitOptions.RemoveEmptyEntries));
            // The prefix match is case-insensitive, so "IPv6:myhost" is accepted; the prefix is
            // stripped and the directive recorded.
            if (processedString.ToLowerInvariant().StartsWith(IPv6Prefix)) {
                processedString = processedString.Remove(0, 5).Trim();
                parsedTuple.IPDirective = LineAttribute.pathHandle;
            }
            else if (processedString.ToLowerInvariant().StartsWith(IPv4Prefix)) {
                processedString = processedString.Remove(0, 5).Trim();
                parsedTuple.IPDirective = LineAttribute.userData;
            }
            parsedTuple.Alias = string.Empty;
            if ((processedString.Count(((ch) => (ch == ' '))) > 0)) {
                string[] splitString = processedString.Split(new char[] {
                            ' '}, 2, StringSplitOptions.RemoveEmptyEntries);
                processedString = splitString[0].Trim();
                parsedTuple.Alias = splitString[1].Trim();
            }
            // Only the text between the first '@' and any second one is kept, so "user@myhost"
            // becomes "myhost".
            if (processedString.Contains('@')) {
                processedString = processedString.Split('@')[1].Trim();
            }
            Uri parsedUri;
            if (!(Uri.TryCreate(processedString, UriKind.RelativeOrAbsolute, out parsedUri))) {
                throw new NodeSettings("dispatchList", string.Format("Could not parse input as Ip address or Uri (\'{0}\').", processedString));
            }
            string uriHost = (parsedUri.IsAbsoluteUri ? parsedUri.Host : parsedUri.OriginalString);
            // If the URI yields no host text, the string from before the URI step is kept.
            if (!(string.IsNullOrWhiteSpace(uriHost))) {
                processedString = uriHost;
            }
            IPAddress parsedIp;
            if (IPAddress.TryParse(processedString, out parsedIp)) {
                // Wildcard and none addresses are rejected for both families. IPAddress.None is
                // this class's no-address marker, so a tuple holding it would be read as a
                // hostname with an empty name.
                if ((((parsedIp.AddressFamily == AddressFamily.InterNetwork) 
                            && (parsedIp.Equals(IPAddress.Any) 
                            || parsedIp.Equals(IPAddress.None))) 
                            || ((parsedIp.AddressFamily == AddressFamily.InterNetworkV6) 
                            && (parsedIp.Equals(IPAddress.IPv6Any) 
                            || parsedIp.Equals(IPAddress.IPv6None))))) {
                    throw new NodeSettings("dispatchList", "Destination address must not be an any or none address.");
                }
                parsedTuple.IPAddress = parsedIp;
                parsedTuple.Hostname = string.Empty;
                if ((parsedTuple.IPDirective != LineAttribute.None)) {
                    throw new NodeSettings("dispatchList", string.Format("Cannot specify IP version ('{0}') to an IP address.", parsedTuple.IPVersionPrefix));
                }
            }
            else {
                parsedTuple.Hostname = processedString.Trim('\\');
                parsedTuple.IPAddress = IPAddress.None;
                // An alias only applies to addresses, so "myhost office" throws here.
                if (!(string.IsNullOrEmpty(parsedTuple.Alias))) {
                    throw new NodeSettings("dispatchList", string.Format("Cannot submit alias (\'{0}\') with a hostname (\'{1}\').", parsedTuple.Alias, processedString));
                }
            }
            return parsedTuple;
        }
    }
}
