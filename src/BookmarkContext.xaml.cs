/*
 * Displays the outcome of a migration by making one of three panels visible, chosen once in the
 * constructor: errors first, then warnings, otherwise a confirmation. The result and both record
 * lists are kept only so the two feedback handlers can pass them, with the owner window, to
 * ClientDictionary.ReduceMethod.
 */
using IxdaRex.WPF.LegacyMigrations;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using SeldevelLib.Windows;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for BookmarkContext.xaml
    /// </summary>
    public partial class BookmarkContext : Window
    {
        MigrationResult _result;

        IEnumerable<MigrationOption> _recordsToMigrate;
        IEnumerable<QueueAttribute> _recordsNotToWarp;

        public BookmarkContext(MigrationResult result, IEnumerable<MigrationOption> recordsToMigrate, IEnumerable<QueueAttribute> recordsNotToWarp)
        {
            _result = result;
            _recordsToMigrate = recordsToMigrate;
            _recordsNotToWarp = recordsNotToWarp;

            InitializeComponent();
            // Every exception list in the map is flattened, so keys with empty lists do not count;
            // any exception at all hides the warnings branch even when warnings also exist.
            if (_result.MigrationExceptions.SelectMany(exceptions => exceptions.Value).Any())
            {
                exceptionErrorControl.Visibility = System.Windows.Visibility.Visible;
                submitTicketButton.Visibility = System.Windows.Visibility.Visible;
            }
            else if (_result.MigrationNotes.SelectMany(cleanup => cleanup.Value).Any(routed => routed.NoteType == MigrationNoteType.Warning))
            {
                warningsControl.Visibility = System.Windows.Visibility.Visible;
                submitTicketControl.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                confirmationControl.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OpenFileExplorer.Open(FileAttribute.ReduceMethod);
        }

        private void submitTicketButton_Click(object sender, RoutedEventArgs e)
        {
            ClientDictionary.ReduceMethod(Owner, _recordsNotToWarp, _recordsToMigrate, _result);
        }

        private void SubmitFeedback_Clicked(object sender, RequestNavigateEventArgs e)
        {
            ClientDictionary.ReduceMethod(Owner, _recordsNotToWarp, _recordsToMigrate, _result);
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
