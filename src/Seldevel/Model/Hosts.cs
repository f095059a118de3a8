using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using IxdaRex;

namespace Seldevel.Model
{
    /// <summary>
    /// Thread safe Api for target hosts in program domain.
    /// </summary>
    public class Hosts
    {
        public Hosts()
        {
            // The empty host is registered under id 0 before any other host, so the id counter
            // starting at 1 never hands out 0 to a created host.
            EmptyHost = new IxdaRex.AssistantDictionary(null, System.Net.IPAddress.None, IxdaRex.ConditionStream.keywordsList);
            EmptyHost.HostID = 0;
            AddHostWithKnownID(EmptyHost);
        }

        /// <summary>
        /// Last known host id.
        /// </summary>
        public int LastHostID { get { return _nextHostID - 1; } }

        /// <summary>
        /// This event fires when the name of a host has changed.
        /// </summary>
        public event IxdaRex.PackageStack HostNameChanged;

        /// <summary>
        /// This event fires when new host is added to the hosts object model.
        /// </summary>
        public event Action<IxdaRex.AssistantDictionary> HostCreated;

        /// <summary>
        /// This event fires when the host in hosts object model have been updated.
        /// </summary>
        public event IxdaRex.PageType HostUpdated;

        /// <summary>
        /// Thread safe last object state mark value. Unique number that is increased every time when some object in the hosts object model is created or updated.
        /// </summary>
        public long LastUpdateNumber { get { return _lastUpdateNumber; } }
        long _lastUpdateNumber;

        /// <summary>
        ///  Thread safe and atomic operation that returns next unique number used to mark state changes on the hosts object model.
        /// </summary>
        /// <returns>The next unique number that might be used to mark state changes the hosts object model.</returns>
        public long GetNextNumberNumber()
        {
            // Interlocked keeps the counter unique without taking the dictionary lock; callers
            // that also write UpdateNumber still take the lock so readers see the number and the
            // changed field together.
            return Interlocked.Increment(ref _lastUpdateNumber);
        }

        /// <summary>
        /// Returns current target hosts count in the program domain for current class instance.
        /// </summary>
        public int Count
        {
            get
            {
                // Every access to _hostDict locks on the dictionary itself; any new member
                // touching it must do the same, since Dictionary is not safe for concurrent
                // writes.
                lock (_hostDict)
                    return _hostDict.Count;
            }
        }
        /// <summary>
        /// Current program empty host object instance.
        /// </summary>
        public IxdaRex.AssistantDictionary EmptyHost { get; private set; }


        /// <summary>
        /// Next available target host id number.
        /// </summary>
        int _nextHostID = 1;
        Dictionary<int, IxdaRex.AssistantDictionary> _hostDict = new Dictionary<int, IxdaRex.AssistantDictionary>();

        /// <summary>
        /// Current program target host. This is the host that is being traced. There can be only one in program domain at any given time.
        /// </summary>
        public IxdaRex.AssistantDictionary TargetHost { get; private set; }


        /// <summary>
        /// Returns true if hosts dictionary already contains host with the id of the given host.
        /// </summary>
        /// <param name="host">The host that was created previously and added to the hosts dictionary.</param>
        /// <returns>True if hosts dictionary already contains host with the id of the given host.</returns>
        public bool ContainsHostWithId(IxdaRex.AssistantDictionary host)
        {
            return ContainsHostWithId(host.HostID);
        }

        /// <summary>
        /// Returns true if hosts dictionary already contains host with given id.
        /// </summary>
        /// <param name="hostID">Target host id.</param>
        /// <returns>True if hosts dictionary already contains host with given id.</returns>
        public bool ContainsHostWithId(int hostID)
        {
            lock (_hostDict)
                return _hostDict.ContainsKey(hostID);
        }
        /// <summary>
        /// Returns IxdaRex.AssistantDictionary instance with given ip address from Hosts dictionary or null if that IxdaRex.AssistantDictionary have not been created yet. Use the GetOrAddHost method instead to get the element if it exists and create a new target host if host element with that ip address does not exist yet.
        /// </summary>
        /// <param name="ip">Target host ip address.</param>
        /// <returns>IxdaRex.AssistantDictionary instance with given ip address from Hosts dictionary.</returns>
        public IxdaRex.AssistantDictionary FindHostByIP(System.Net.IPAddress ip)
        {
            lock (_hostDict)
                return _hostDict.Values
                    .FirstOrDefault(h => h.IPAddress.Equals(ip));
        }

        /// <summary>
        /// Finds the host with the lowest id that matches the given ip address and is not one of the excluded candidates.
        /// </summary>
        /// <param name="excludedCandidates">Hosts to exclude.</param>
        /// <returns>The matching host or null.</returns>
        public IxdaRex.AssistantDictionary GetHost(IPAddress ipAddress, System.Collections.Generic.IEnumerable<IxdaRex.AssistantDictionary> excludedCandidates = null)
        {
            // Ties on the address are broken by the lowest HostID, so repeated calls with the same
            // exclusions return the same host. Exclusion compares references with !=.
            lock (_hostDict)
                return _hostDict.Values
                    .Where(h => h.UpdateMemory(ipAddress)
                        && (excludedCandidates != null ? excludedCandidates.All(b => h != b) : true))
                    .OrderBy(h => h.HostID).FirstOrDefault();
        }

        /// <summary>
        /// Returns IxdaRex.AssistantDictionary instance with given host id from Hosts dictionary or null if there is no such host.
        /// </summary>
        /// <param name="hostID">Target host id.</param>
        /// <returns>IxdaRex.AssistantDictionary instance with given host id from Hosts dictionary.</returns>
        public IxdaRex.AssistantDictionary GetHostByHostID(int hostID)
        {
            lock (_hostDict)
            {
                IxdaRex.AssistantDictionary host;
                _hostDict.TryGetValue(hostID, out host);
                return host;
            }
        }

        /// <summary>
        /// Bounds are inclusive and long, so a range wider than int still works; e.g. 3..5 returns
        /// hosts 3, 4 and 5 if present, sorted by HostID after the lock is released.
        /// </summary>
        public IxdaRex.AssistantDictionary[] GetHostsByHostIDRange(long startHostID, long endHostID)
        {
            List<IxdaRex.AssistantDictionary> hosts = new List<IxdaRex.AssistantDictionary>();
            lock (_hostDict)
            {
                foreach (var p in _hostDict)
                {
                    if (p.Key >= startHostID && p.Key <= endHostID)
                        hosts.Add(p.Value);
                }
            }

            return hosts.OrderBy(h => h.HostID).ToArray();
        }

        /// <summary>
        /// This is an iterator, so the lock is taken only when enumeration starts and is held
        /// across every yield until enumeration ends or is disposed; consumers should not block or
        /// call back into this object while iterating. Unknown ids are skipped.
        /// </summary>
        public IEnumerable<IxdaRex.AssistantDictionary> GetHostsByHostIDs(int[] hostIDs)
        {
            lock (_hostDict)
            {
                foreach (var id in hostIDs)
                {
                    IxdaRex.AssistantDictionary host;
                    if (_hostDict.TryGetValue(id, out host))
                        yield return host;
                }
            }
        }

        public void BeginResolveDnsName(IxdaRex.AssistantDictionary host)
        {
            // Resolution runs only when this check on the address fails; otherwise the host name
            // is left unchanged.
            if (!IxdaRex.EmulatorType.ReduceMethod(host.IPAddress))
                IxdaRex.ActivatorQueue.UncheckGroup(host.IPAddress).ContinueWith((t) =>
                {
                    // The fallback name is used when the lookup faults, is cancelled, or returns
                    // an empty result.
                    string hostName = IxdaRex.ImageStream.ReduceMethod(12386);
                    if (t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                    {
                        if (!string.IsNullOrEmpty(t.Result))
                            hostName = t.Result;

                    }
                    // Runs on a continuation thread, so SetDnsHostName and the events it raises
                    // fire off the caller's thread.
                    this.SetDnsHostName(host, hostName);
                });
        }

        void HandleHostNameChanged(IHostNameResolutionArgs args)
        {
            if (HostNameChanged != null)
                HostNameChanged(args);
        }

        /// <summary>
        /// Creates a copy of all of the hosts in the host collection. The copy is thread safe and does not reference the host collection; i.e., modifying the copy has no effect on the orignal collection and vice versa.
        /// </summary>
        /// <returns>A copy of all of the hosts in the host collection.</returns>
        public IxdaRex.AssistantDictionary[] GetHostsCopy()
        {
            lock (_hostDict)
                return _hostDict.Values.ToArray();
        }

        /// <summary>
        /// Returns IxdaRex.AssistantDictionary instance with given data base id from Hosts dictionary or null if there is no such host.
        /// </summary>
        /// <param name="dbID">Target host data base DbID.</param>
        /// <returns>IxdaRex.AssistantDictionary instance with given data base id from Hosts dictionary.</returns>
        public IxdaRex.AssistantDictionary GetByDbID(int dbID)
        {
            lock (_hostDict)
                return _hostDict.Values
                    .FirstOrDefault(h => h.DbID == dbID);
        }

        /// <summary>
        /// Returns an array of all host objects Data Base ids for all target hosts in hosts dictionary.
        /// </summary>
        /// <returns>An array of all host objects Data Base ids for all target hosts in hosts dictionary.</returns>
        public int[] GetHostDbIDs()
        {
            lock (_hostDict)
                return _hostDict.Select(h => h.Value.DbID).ToArray();
        }

        /// <summary>
        /// Returns an array of all host objects with UpdateNumber property greater than value specified by <paramref name="updateNumber"/> parameter sorted by UpdateNumber in ascending order.
        /// </summary>
        /// <returns>An array of all host objects with UpdateNumber property greater than value specified by <paramref name="updateNumber"/> parameter.</returns>
        public IxdaRex.AssistantDictionary[] GetHostsAfterUpdateNumber(long updateNumber)
        {
            List<IxdaRex.AssistantDictionary> hosts = new List<IxdaRex.AssistantDictionary>();
            // The upper bound is read before the lock so a host whose number was taken after this
            // point is left for the next call; a caller can pass the returned LastUpdateNumber
            // back in without missing or repeating a host whose write had already completed.
            long lastUpdateNumber = LastUpdateNumber;
            lock (_hostDict)
            {
                foreach (var p in _hostDict)
                {
                    if (p.Value.UpdateNumber > updateNumber)
                        if (p.Value.UpdateNumber <= lastUpdateNumber)
                            hosts.Add(p.Value);
                }
            }

            return hosts.OrderBy(h => h.UpdateNumber).ToArray();
        }

        /// <summary>
        /// Returns an array of formatted strings of all target hosts in hosts dictionary.
        /// </summary>
        /// <returns>An array of formatted strings of all target hosts in hosts dictionary.</returns>
        public string[] ToText()
        {
            List<string> strings = new List<string>();
            lock (_hostDict)
            {
                foreach (var host in _hostDict.Values)
                    strings.Add(string.Format(IxdaRex.ImageStream.ReduceMethod(58646), host.ToText()));
            }
            return strings.ToArray();
        }

        /// <summary>
        /// Replaces the current empty host with the given empty host. After that the emptyHost is set as a current empty host in the program domain. Hosts dictionary must not be locked before calling the ReplaceEmptyHost method.
        /// </summary>
        /// <param name="emptyHost">A new empty host that replaces the current empty host in the <see cref="Hosts._hostDict"/>.</param>
        public void ReplaceEmptyHost(IxdaRex.AssistantDictionary emptyHost)
        {
            if (!emptyHost.IsEmpty())
                throw new ArgumentException(IxdaRex.ImageStream.ReduceMethod(58665));


            lock (_hostDict)
            {
                // First throws if the current empty host is no longer in the dictionary. The new
                // host's id is added as is, so Add throws if it collides with another host's id.
                int oldEmptyHostIndex = _hostDict.First(h => h.Value == EmptyHost).Key;
                bool removed = _hostDict.Remove(oldEmptyHostIndex);
                _hostDict.Add(emptyHost.HostID, emptyHost);
                EmptyHost = emptyHost;
            }
        }

        /// <summary>
        /// Sets the TargetHost property value in the hosts model. The target host can only be set once.
        /// </summary>
        /// <param name="targetHost">A new TargetHost host.</param>
        public void SetTargetHost(IxdaRex.AssistantDictionary targetHost)
        {
            if (this.TargetHost != null)
                throw new Exception(IxdaRex.ImageStream.ReduceMethod(58772));

            // The same check guards AddHostWithKnownID, so no host failing it is ever stored.
            if (!targetHost.ReduceMethod)
                throw new ArgumentException(IxdaRex.ImageStream.ReduceMethod(58835));

            lock (_hostDict)
            {
                IxdaRex.AssistantDictionary existingHost;
                // Replacing a different instance under the same id moves the name-changed
                // subscription, so the displaced host no longer raises events through this object.
                if (!_hostDict.TryGetValue(targetHost.HostID, out existingHost))
                {
                    targetHost.UncheckGroup += new IxdaRex.PackageStack(this.HandleHostNameChanged);
                    _hostDict[targetHost.HostID] = targetHost;
                }
                else if (!object.ReferenceEquals(existingHost, targetHost))
                {
                    existingHost.UncheckGroup -= new IxdaRex.PackageStack(this.HandleHostNameChanged);
                    targetHost.UncheckGroup += new IxdaRex.PackageStack(this.HandleHostNameChanged);
                    _hostDict[targetHost.HostID] = targetHost;
                }

                // Keeps _nextHostID above every stored id; e.g. a target with id 7 moves the next
                // id to 8 if it was lower.
                if (_nextHostID <= targetHost.HostID)
                    _nextHostID = targetHost.HostID + 1;

                // A host that already carries a number keeps it; a fresh one gets a new number so
                // GetHostsAfterUpdateNumber can report it.
                if (targetHost.UpdateNumber == 0)
                    targetHost.UpdateNumber = GetNextNumberNumber();
            }

            // Assigned outside the lock; the null check at the start is not atomic with this
            // write, so two concurrent first calls can both pass it.
            TargetHost = targetHost;
        }

        public void AddHostWithKnownID(IxdaRex.AssistantDictionary host)
        {
            if (!host.ReduceMethod)
                throw new Exception(string.Format(IxdaRex.ImageStream.ReduceMethod(58878), host.ToString()));

            lock (_hostDict)
            {
                // Add throws on a duplicate id, leaving counters and subscriptions untouched.
                _hostDict.Add(host.HostID, host);
                if (_nextHostID <= host.HostID) _nextHostID = host.HostID + 1;
                // Raising _lastUpdateNumber to the loaded host's number keeps later numbers from
                // GetNextNumberNumber above any restored one.
                if (_lastUpdateNumber < host.UpdateNumber) _lastUpdateNumber = host.UpdateNumber;
            }

            // Raised outside the lock so handlers may call back into this object without deadlock.
            if (HostCreated != null) HostCreated(host);

            // Removing before adding keeps at most one subscription even if the same host instance
            // is added again.
            host.UncheckGroup -= new IxdaRex.PackageStack(HandleHostNameChanged);
            host.UncheckGroup += new IxdaRex.PackageStack(HandleHostNameChanged);
        }

        public IxdaRex.AssistantDictionary GetOrAddHost(string hostName, System.Net.IPAddress ipAddress, string alias, System.Collections.Generic.IEnumerable<IxdaRex.AssistantDictionary> excludedCandidates = null)
        {
            IxdaRex.AssistantDictionary host;
            bool isNew = false;

            lock (_hostDict)
            {
                // Lookup and creation happen under one lock, so two threads asking for the same
                // address cannot both create a host.
                host = _hostDict.Values.Where(h =>
                    h.UpdateMemory(ipAddress)
                    && (excludedCandidates != null ? excludedCandidates.All(b => h != b) : true))
                    .OrderBy(h => h.HostID).FirstOrDefault();

                isNew = host == null;

                if (host == null)
                {
                    host = new IxdaRex.AssistantDictionary(hostName, ipAddress, alias);
                    host.UncheckGroup += new IxdaRex.PackageStack(HandleHostNameChanged);

                    // Ids set through AddHostWithKnownID or SetTargetHost may already occupy the
                    // counter's value; skip past them. E.g. with ids 1 and 2 taken and the counter
                    // at 1, the new host gets 3.
                    while (_hostDict.ContainsKey(_nextHostID))
                        _nextHostID++;

                    host.HostID = _nextHostID;
                    host.UpdateNumber = GetNextNumberNumber();

                    _nextHostID++;
                    _hostDict.Add(host.HostID, host);
                }
            }

            // Resolution starts for an existing host too when no name is passed, and after the
            // lock is released.
            if (string.IsNullOrEmpty(hostName)) BeginResolveDnsName(host);
            if (isNew) if (HostCreated != null) HostCreated(host);

            return host;
        }

        /// <summary>
        /// Sets the host name of the target host and then fires the <see cref="HostNameChanged"/> and <see cref="HostUpdated"/> events if the host name has changed.
        /// </summary>
        /// <param name="host">The target host whose host name is about to be set.</param>
        /// <param name="dnsHostName">The host name that is set to the target host.</param>
        public void SetDnsHostName(IxdaRex.AssistantDictionary host, string dnsHostName)
        {
            // Null is stored as empty, so null and empty compare equal and never count as a
            // change.
            dnsHostName = dnsHostName ?? string.Empty;
            if (host.HostName != dnsHostName)
            {
                long oldUpdateNumber;
                lock (_hostDict)
                {
                    // The number is taken inside the lock together with the field write so a
                    // reader under the lock never sees the new name with the old number.
                    oldUpdateNumber = GetNextNumberNumber();
                    host.HostName = dnsHostName;
                    host.UpdateNumber = oldUpdateNumber;
                }

                // Events fire outside the lock; HostUpdated receives the number just assigned to
                // the host.
                if (HostNameChanged != null)
                    HostNameChanged(new IxdaRex.PageSettings(host));
                if (HostUpdated != null)
                    HostUpdated(host, oldUpdateNumber);
            }
        }

        /// <summary>
        /// Sets the alias name of the target host and then fires the <see cref="HostNameChanged"/> and <see cref="HostUpdated"/> events if the alias name has changed.
        /// </summary>
        /// <param name="host">The target host whose alias name is about to be set.</param>
        /// <param name="aliasName">The alias name that is set to the target host.</param>
        public void SetAliasName(IxdaRex.AssistantDictionary host, string aliasName)
        {
            // Same null handling and ordering as SetDnsHostName.
            aliasName = aliasName ?? string.Empty;
            if (host.AliasName != aliasName)
            {
                long oldUpdateNumber;
                lock (_hostDict)
                {
                    oldUpdateNumber = GetNextNumberNumber();
                    host.AliasName = aliasName;
                    host.UpdateNumber = oldUpdateNumber;
                }

                if (HostNameChanged != null)
                    HostNameChanged(new IxdaRex.PageSettings(host));
                if (HostUpdated != null)
                    HostUpdated(host, oldUpdateNumber);
            }
        }

        /// <summary>
        /// Sets the ip address of the target host and then fires the <see cref="HostUpdated"/> event if ip address of the target host has changed.
        /// </summary>
        /// <param name="host">The target host that ip address is about to be set.</param>
        /// <param name="ip">The ip address that is set to the target host.</param>
        public void SetIPAddress(IxdaRex.AssistantDictionary host, System.Net.IPAddress ip)
        {
            // Only the target host's address may change; any other host throws before anything is
            // modified.
            if (!object.ReferenceEquals(host, TargetHost))
                throw new Exception(IxdaRex.ImageStream.ReduceMethod(58995));

            // Equals on the current address means a null host.IPAddress throws here; a null ip is
            // compared as a change.
            if (!host.IPAddress.Equals(ip))
            {
                long oldUpdateNumber;
                lock (_hostDict)
                {
                    oldUpdateNumber = GetNextNumberNumber();
                    host.IPAddress = ip;
                    host.UpdateNumber = oldUpdateNumber;
                }

                if (HostUpdated != null)
                    HostUpdated(host, oldUpdateNumber);
            }
        }
    }
}
