/*
 * Provides do-nothing versions of a session controller and a session record. The controller
 * returns empty or default values, throws InvalidOperationException from three of its properties,
 * and builds a GroupSettings from some of its arguments. GroupSettings stores session identifiers
 * and times in plain fields, gives fixed values for its mode properties, and has methods that
 * mostly do nothing or return empty results.
 */
using System;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex {
    /// <summary>
    /// No member here keeps or changes state, so instances need no setup, and Dispose has nothing
    /// to release.
    /// </summary>
    public class ImageTree : StreamSettings, IDisposable {
        public ImageTree() {
        }

        /// <summary>
        /// Reading this property always throws, so callers must not touch it on this type.
        /// </summary>
        public BookmarkScope AggregateSampleRequests {
            get {
                throw new System.InvalidOperationException();
            }
        }
        /// <summary>
        /// Always throws InvalidOperationException, like the other two storage properties.
        /// </summary>
        public MenuItem AlertConfigStorage {
            get {
                throw new System.InvalidOperationException();
            }
        }
        /// <summary>
        /// Always throws InvalidOperationException.
        /// </summary>
        public PluginTable SquadStorage {
            get {
                throw new System.InvalidOperationException();
            }
        }

        public event System.Action<System.Exception> PublishIcon;

        public event StubTree GenerateWindow;

        public event StubTree ResolveFunction;

        public event FunctionCollection CloseImage;

        /// <summary>
        /// Only sessionId, originalTarget, magnetoId, sentinelId and hubSessionId are copied into
        /// the new GroupSettings; its other fields keep their initial values, so DbID stays -1.
        /// </summary>
        public DockingPaneManager DeleteAspect(string sessionId,
                                               string originalTarget,
                                               string magnetoId = "",
                                               string sentinelId = "",
                                               long hubSentinelId = 0L,
                                               long hubSessionId = 0L,
                                               Seldevel.Controller.CollectorMode collectorMode = CollectorMode.Local) {
            return new GroupSettings {
                SessionID = sessionId, OriginalTarget = originalTarget, MagnetoID = magnetoId, SentinelID = sentinelId,
                HubSessionID = hubSessionId
            };
        }
        /// <summary>
        /// Returns null for any name.
        /// </summary>
        public string QuoteDomain(string name) {
            return null;
        }

        public void Dispose() {
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool InsertOutline() {
            return false;
        }
        /// <summary>
        /// The array comes from DomainCollection.PublishIcon with an argument of 0; this method
        /// does nothing else.
        /// </summary>
        public ISessionSnapshot[] TestDialog() {
            return DomainCollection.PublishIcon(0);
        }
        /// <summary>
        /// The name argument plays no part in the result.
        /// </summary>
        public ISessionSyncState[] RegisterServer(string name) {
            return MenuItemConverter.PublishIcon(0);
        }
        public ISessionSnapshot[] DeleteBitmap(string name) {
            return DomainCollection.PublishIcon(0);
        }
        /// <summary>
        /// Returns a new PcitureTree on each call, whatever the name.
        /// </summary>
        public PcitureTree ReduceForm(string name) {
            return new PcitureTree();
        }
        public void FindAddin(int id) {
        }
        /// <summary>
        /// The result comes from DiskDictionary.PublishIcon with an argument of 0.
        /// </summary>
        public string[] BatchBuildToolbar() {
            return DiskDictionary.PublishIcon(0);
        }
        /// <summary>
        /// Returns a new, empty GroupSettings; neither argument is used.
        /// </summary>
        public DockingPaneManager ResolvePlugin(string name, bool enabled) {
            return new GroupSettings();
        }
        public void RemoveSolution(OutlineResolver resolver, MethodSite site, bool enabled) {
        }
        /// <summary>
        /// Returns 0 for any name.
        /// </summary>
        public long FreeView(string name) {
            return 0;
        }
    }

    /// <summary>
    /// Holds one session's identifiers and times in plain fields behind public properties; most
    /// operations here are empty.
    /// </summary>
    public class GroupSettings : DockingPaneManager {
        /// <summary>
        /// -1 is the starting value, and only this class can change it because the setter is
        /// private.
        /// </summary>
        private int dbId = -1;

        private long hubSessionId;

        private CollectorMode collectorMode;

        private string sessionId;

        private string sentinelId;

        private long hubSentinelId;

        private string magnetoId;

        private string originalTarget;

        private DateTime startDateTime;

        private DateTime endTimeAtLoaded;

        private TextFileContext targetHost;

        public GroupSettings() {
        }

        /// <summary>
        /// Read-only from outside; stays at -1 unless this class assigns it.
        /// </summary>
        public int DbID {
            get {
                return dbId;
            }
            private set {
                dbId = value;
            }
        }

        public long HubSessionID {
            get {
                return hubSessionId;
            }
            set {
                hubSessionId = value;
            }
        }
        /// <summary>
        /// Always AdHoc; TestDialog accepts a mode but keeps nothing, so this value never changes.
        /// </summary>
        public SessionPersistenceMode PersistenceMode {
            get {
                return Seldevel.Persistence.SessionPersistenceMode.AdHoc;
            }
        }
        /// <summary>
        /// Always Off; RegisterServer accepts a mode but keeps nothing.
        /// </summary>
        public DynamicDnsMode DynamicDnsMode {
            get {
                return Seldevel.Controller.DynamicDnsMode.Off;
            }
        }
        
        public void RegisterServer(DynamicDnsMode mode) {
        }
        
        public CollectorMode CollectorMode {
            get {
                return collectorMode;
            }
            set {
                collectorMode = value;
            }
        }

        public event System.Action ResolvePlugin;

        public event AspectResolver PublishIcon;

        public event System.Action<DeploymentSet> DeleteAspect;

        /// <summary>
        /// Always 0.
        /// </summary>
        public int AdHocLoadCycles {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool FindRegistry {
            get {
                return false;
            }
        }

        public void DeleteBitmap(CommandFactory factory, Seldevel.Model.Hosts hosts, ProgressInfo progress) {
        }
        
        public void ReduceForm(PluginToken token, CommandFactory factory, Seldevel.Model.Hosts hosts) {

        }
        
        public void QuoteDomain(DeploymentSet deployment, CommandFactory factory, Seldevel.Model.Hosts hosts) {

        }
        
        public void FindAddin(DeploymentSet deployment, CommandFactory factory, Seldevel.Model.Hosts hosts, long id) {

        }
        
        /// <summary>
        /// Returns null whatever the inputs, so callers must check for null.
        /// </summary>
        public PluginToken CloseImage(CommandFactory factory, Seldevel.Model.Hosts hosts, long id) {
            return null;
        }

        /// <summary>
        /// Both values come from separate reads of DateTime.UtcNow, so end may be slightly later
        /// than start.
        /// </summary>
        public void ResolveFunction(CommandFactory factory, Seldevel.Model.Hosts hosts, out DateTime start, out DateTime end) {
            start = DateTime.UtcNow;
            end = DateTime.UtcNow;
        }

        public void RemoveSolution(CommandFactory factory, Seldevel.Model.Hosts hosts, DateTime start, DateTime end, int first, int count) {
        }

        public void AttachConnection() {
        }

        public string SessionID {
            get {
                return sessionId;
            }
            set {
                sessionId = value;
            }
        }

        public string SentinelID {
            get {
                return sentinelId;
            }
            set {
                sentinelId = value;
            }
        }

        public long HubSentinelID {
            get {
                return hubSentinelId;
            }
            set {
                hubSentinelId = value;
            }
        }

        public string MagnetoID {
            get {
                return magnetoId;
            }
            set {
                magnetoId = value;
            }
        }

        public string OriginalTarget {
            get {
                return originalTarget;
            }
            set {
                originalTarget = value;
            }
        }

        public DateTime StartDateTime {
            get {
                return startDateTime;
            }
            set {
                startDateTime = value;
            }
        }

        public DateTime EndTimeAtLoaded {
            get {
                return endTimeAtLoaded;
            }
            set {
                endTimeAtLoaded = value;
            }
        }

        public TextFileContext TargetHost {
            get {
                return targetHost;
            }
            set {
                targetHost = value;
            }
        }

        public void DetachSelection() {
        }
        
        public void DeleteClient(OutlineEditor editor) {

        }
        
        public void EnableTextFile(int value) {

        }
        
        public void SaveRegistry(TextFileContext context) {

        }
        
        public void TestDialog(SessionPersistenceMode mode) {

        }
        
        public void AddIcon(CommandFactory factory, Seldevel.Model.Hosts hosts, DateTime start, DateTime end) {

        }
        
        public void DisposeFile(CommandFactory factory, DateTime time, int count) {

        }

        public void InsertOutline() {
        }
        
        /// <summary>
        /// Returns null for any input.
        /// </summary>
        public PluginToken PublishDockingPane(CommandFactory factory, Seldevel.Model.Hosts hosts, DateTime time) {
            return null;
        }
        
        public ArraySegment<DeploymentSet> GenerateWindow(CommandFactory factory, Seldevel.Model.Hosts hosts, DateTime start, DateTime end) {
            // Starts from a default segment, which has no array behind it; Deployment.PublishIcon
            // receives it by reference and may replace it, and whatever it leaves is returned.
            ArraySegment<DeploymentSet> segment = default(ArraySegment<DeploymentSet>);
            Deployment.PublishIcon(ref segment);
            return segment;
        }
        
        public DeploymentSet[] GenerateWindow(CommandFactory factory, Seldevel.Model.Hosts hosts, long start, long end, int count) {
            // The array comes from PluginEventArgs.PublishIcon with an argument of 0; none of the
            // parameters are used.
            return PluginEventArgs.PublishIcon(0);
        }
        
        /// <summary>
        /// Returns a new empty list on each call, so callers may add to it freely.
        /// </summary>
        public System.Collections.Generic.List<PluginToken> BatchBuildToolbar(CommandFactory factory, Seldevel.Model.Hosts hosts, int count) {
            return new System.Collections.Generic.List<PluginToken>();
        }
        
        public void ReduceView(Seldevel.Model.Hosts hosts) {

        }
    }
}
