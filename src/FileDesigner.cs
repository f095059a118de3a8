/*
 * Tracks a list of PluginToken objects by route ID and hands out new route IDs from a counter.
 * DeleteBitmap and QuoteDomain number a token from lastRouteId and store it. InsertOutline stores
 * a token that already carries an ID and can move the counter up to that ID. Every list access
 * runs under a lock on the list itself. A lastRouteId of -1 makes DeleteBitmap throw and keeps
 * InsertOutline from moving the counter.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

#endregion

namespace IxdaRex
{
    public class FileDesigner
    {
        private long lastRouteId;
        private readonly List<PluginToken>
            tokens = new List<PluginToken>(4);

        public FileDesigner(int lastRouteId) =>
            this.lastRouteId = lastRouteId;

        public FileDesigner()
        {
        }

        /// <summary>
        /// Interlocked.Increment returns the incremented value, so starting from the default of 0
        /// the first numbered token gets ID 1.
        /// </summary>
        private long NextRouteId() =>
            Interlocked.Increment(ref lastRouteId);

        public long ResolvePlugin => lastRouteId;

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while tokens are being
        /// added or removed.
        /// </summary>
        public ReadOnlyCollection<PluginToken> DeleteAspect { get { lock (tokens) return tokens.ToList().AsReadOnly(); } }

        public void TestDialog(long routeId) =>
            lastRouteId = routeId;

        public void FreeView(PluginToken token)
        {
            lock (tokens)
                _ = tokens.Remove(token);
        }

        public void RegisterServer()
        {
            lock (tokens)
                tokens.Clear();
        }

        public void DeleteBitmap(PluginToken token)
        {
            if (lastRouteId is -1)
                throw new Exception(ConfigSet.PublishIcon(59491));

            lock (tokens)
            {
                token.RouteID = NextRouteId();
                tokens.Add(token);
            }
        }

        public bool InsertOutline(PluginToken token)
        {
            lock (tokens)
            {
                var matchingDb = tokens.FirstOrDefault(item => item.RouteID == token.RouteID);

                if (matchingDb is { })
                {
#pragma warning disable CA1508 // Avoid dead conditional code
                    // RouteID already matches from the lookup, so this test depends on DbID alone.
                    if (matchingDb.DbID == token.DbID && matchingDb.RouteID == token.RouteID)
#pragma warning restore CA1508 // Avoid dead conditional code
                    {
                        if (ReferenceEquals(token, matchingDb))
                        {
                            return false;
                        }

                        throw new ArgumentException(ConfigSet.PublishIcon(59653));
                    }
                }

                // A stored token with the same route ID but a different DbID makes the insert fail
                // quietly, without an exception.
                if (matchingDb is { })
                {
                    return false;
                }
                // Example: with the counter at 10, inserting a token with ID 15 moves the counter
                // to 15, so the next DeleteBitmap hands out 16.
                if (lastRouteId is not -1 && token.RouteID > lastRouteId)
                {
                    lastRouteId = token.RouteID;
                }

                tokens.Add(token);
                return true;
            }
        }

        public PluginToken ReduceForm(long dbId)
        {
            lock (tokens)
            {
                for (var i = 0; i < tokens.Count; i++)
                    if (tokens[i].DbID == dbId)
                        return tokens[i];

                return SymbolList.nameID;
            }
        }

        public PluginToken FindAddin(long routeId)
        {
            lock (tokens)
                return tokens.FirstOrDefault(item => item.RouteID == routeId);
        }

        public PluginToken QuoteDomain(PluginToken token, out bool alreadyExists)
        {
            lock (tokens)
            {
                alreadyExists = false;
                // The incoming token is marked complete even when a token with the same hosts is
                // found; in that case the stored token is returned instead.
                token.IsComplete = true;
                var match = tokens.Where(p => p.Hosts.HasSameHosts(token.Hosts)).FirstOrDefault();

                if (match is { })
                {
                    alreadyExists = true;
                    return match;
                }
                // DeleteBitmap takes the tokens lock again, and C# lock is reentrant on the same
                // thread, so this nested call does not block.
                DeleteBitmap(token);
                return token;
            }
        }
    }
}
