/*
 * Session browser view-model. It offers a collection view of sessions and a selection list. It has
 * commands to cancel, delete, open and export sessions and to switch dynamic DNS on or off, plus
 * Load and Closing methods.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Input;
using Seldevel.Persistence;

namespace IxdaRex.WPF.SessionManagement
{
    public interface ISessionManagementViewModel
    {
        DriveContext ClosableParent
        {
            get;
            set;
        }

        ICollectionView SessionsView
        {
            get;
        }

        /// <summary>
        /// This is a non-generic IList, so selected items arrive as object and need casting.
        /// </summary>
        IList SelectedSessions
        {
            get;
            set;
        }

        ICommand CancelCommand
        {
            get;
        }

        ICommand DeleteSessionsCommand
        {
            get;
        }

        ICommand OpenSessionsCommand
        {
            get;
        }

        ICommand ExportSessionsCommand
        {
            get;
        }

        ICommand EnableDynDnsCommand
        {
            get;
        }

        ICommand DisableDynDnsCommand
        {
            get;
        }

        /// <summary>
        /// Nullable, so null stands for no expected persistence mode.
        /// </summary>
        SessionPersistenceMode? ExpectedPersistenceModel
        {
            get;
            set;
        }

        void Load();

        void Closing();
    }
}
