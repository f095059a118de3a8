/*
 * Remotable progress reporting, plus plain event-argument and connection-status records.
 * ProgressInfo is the service side: callers set TotalOperations and CompletedOperations, count
 * finished operations through SetCurrentOperationCompleted, raise ProgressChanged through
 * UpdateProgress and cancel through its token source. ProgressInfoProxy is its surrogate; it
 * carries only the ContractID and subscribes to ProgressChanged by a localized event name. The
 * remaining classes only hold values that callers assign.
 */
using System;
using System.Linq;

using Remoting;
using IxdaRex;
using IxdaRex.Core.Global;

namespace Seldevel.Model
{
    [ConstructClass(ConstructType.All)]
    public class ProgressChangedEventArgs : IProgressChangedEventArgs
    {
        #region Properties

        public float ProgressPercent
        {
            get;
            set;
        }

        public string StatusMessage
        {
            get;
            set;
        }

        #endregion
    }

    [HasSurrogateType(typeof(ProgressInfoProxy))]
    public class ProgressInfo : RemotableService, IProgressInfo
    {
        #region Constructor

        /// <summary>
        /// Registers with the transport under the localized loader name; LoaderID then returns the
        /// resulting ContractID.
        /// </summary>
        public ProgressInfo(IServerTransport transport)
            : base(transport, Localized.UI.ProgressInfo.LoaderInterfaceRegisterName, false)
        {
        }

        #endregion

        #region Properties

        public float TotalOperations
        {
            get;
            set;
        }

        public float CompletedOperations
        {
            get;
            set;
        }

        public string LoaderID
        {
            get
            {
                return ContractID;
            }
        }

        public string LastStatusMessage
        {
            get;
            private set;
        }

        #endregion

        #region Events

        public event Action CurrentOperationsCompleted;

        public event TextFileStack ProgressChanged;

        #endregion

        /// <summary>
        /// Cancel triggers this source, and any callbacks registered on its token, such as
        /// CancelTokenRegistration's handler, run at that point.
        /// </summary>
        readonly public System.Threading.CancellationTokenSource CancelTokenSource = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// The handler that drops this progress from the server's list when it is cancelled.
        /// </summary>
        public System.Threading.CancellationTokenRegistration CancelTokenRegistration { get; set; }

        /// <summary>
        /// How many operations have completed since counting began.
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// True once every operation counted in TotalOperations has completed.
        /// </summary>
        public bool IsCompleted => CompletedOperations >= TotalOperations;

        #region Methods

        /// <summary>
        /// Begins counting completed operations anew.
        /// </summary>
        public void LoadPackage()
        {
            // Only Number restarts at zero; TotalOperations and CompletedOperations keep their
            // values.
            Number = 0;
        }

        /// <summary>
        /// Raises Number only, not CompletedOperations, so IsCompleted is unaffected. The handler
        /// is copied to a local first, so an unsubscribe between the null check and the call cannot
        /// leave a null delegate to invoke.
        /// </summary>
        public void SetCurrentOperationCompleted()
        {
            Number++;
            var handler = CurrentOperationsCompleted;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// A null statusMessage keeps the earlier LastStatusMessage but is still sent as null in
        /// the event args. The args are built only when ProgressChanged has a subscriber.
        /// </summary>
        public void UpdateProgress(float percentComplete, string statusMessage = null)
        {
            if (statusMessage != null)
                LastStatusMessage = statusMessage;
            if (ProgressChanged != null)
            {
                var args = new ProgressChangedEventArgs();

                args.ProgressPercent = percentComplete;
                args.StatusMessage = statusMessage;
                ProgressChanged?.Invoke(args);
            }
        }

        public void Cancel()
        {
            CancelTokenSource.Cancel();
        }

        #endregion
    }

    [ConstructClass(ConstructType.All)]
    public class ProgressInfoProxy : Remotable, IProgressInfo
    {
        #region Constructor

        public ProgressInfoProxy()
            : base()
        { }

        #endregion

        #region Properties

        public string LoaderID
        {
            get
            {
                return ContractID;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Handlers are handed to SubscribeEvent and UnsubscribeEvent under the localized event
        /// name; this class keeps no delegate of its own.
        /// </summary>
        public event TextFileStack ProgressChanged
        {
            add
            {
                SubscribeEvent(value, Localized.UI.ProgressInfo.LoaderProgressChangedName);
            }
            remove
            {
                UnsubscribeEvent(value, Localized.UI.ProgressInfo.LoaderProgressChangedName);
            }
        }
        #endregion

        #region Implicit Operators

        /// <summary>
        /// Only ContractID is carried over; the totals, counts, status message and cancellation
        /// source stay with the ProgressInfo.
        /// </summary>
        public static implicit operator ProgressInfoProxy(ProgressInfo progressInfo)
        {
            var proxy = new ProgressInfoProxy();

            proxy.ContractID = progressInfo.ContractID;
            return proxy;
        }

        public static implicit operator ProgressInfo(ProgressInfoProxy license)
        {
            return null;
        }

        #endregion
    }

    [ConstructClass(ConstructType.All)]
    public class RouteChangeEventArgs : IRouteChangeEventArgs
    {
        #region Constructor

        public RouteChangeEventArgs()
        { }

        #endregion

        #region Properties

        public string CollectionID
        {
            get;
            set;
        }

        /// <summary>
        /// May be null, since nothing here assigns it.
        /// </summary>
        public int[] HostIDs
        {
            get;
            set;
        }

        #endregion
    }

    [ConstructClass(ConstructType.All)]
    public class SettingsChangedEventArgs : ISettingsChangedEventArgs
    {
        #region Constructor

        public SettingsChangedEventArgs()
        { }

        #endregion

        #region Properties

        public string CollectorID
        {
            get;
            set;
        }

        public string ConfigID
        {
            get;
            set;
        }

        #endregion
    }

    [ConstructClass(ConstructType.All)]
    public class SentinelConnectionInfo : ISentinelConnectionInfo
    {
        #region Constructor

        public SentinelConnectionInfo()
        { }

        #endregion

        #region Properties

        public PathScope ConnectionState
        {
            get;
            set;
        }

        public int OpenSentinelSessions
        {
            get;
            set;
        }

        public string LastConnectionErrorMessage
        {
            get;
            set;
        }

        #endregion
    }

    [ConstructClass(ConstructType.All)]
    public class MagnetoConnectionInfo : IMagnetoConnectionInfo
    {
        #region Constructor

        public MagnetoConnectionInfo()
        { }

        #endregion

        #region Properties

        public PathScope ConnectionState
        {
            get;
            set;
        }

        public int OpenMagnetoSessions
        {
            get;
            set;
        }

        public string LastConnectionErrorMessage
        {
            get;
            set;
        }

        #endregion
    }
}
