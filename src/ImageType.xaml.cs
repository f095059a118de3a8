using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace IxdaRex
{
    /// <inheritdoc cref="UserControl" />
    /// <summary>
    ///     Interaction logic for ImageType.xaml
    /// </summary>
    public partial class ImageType : UserControl
    {
        /// <summary>
        /// These lists are readonly and have no setters, so bindings always see the same instances.
        /// Items are added through UpdateMemory, LoadPackage and ClearOutline.
        /// </summary>
        private readonly ObservableCollection<MigrationMessage> _migrationItemsAvailable =
            new ObservableCollection<MigrationMessage>();

        private readonly ObservableCollection<MigrationMessage> _migrationItemsInformational =
            new ObservableCollection<MigrationMessage>();

        private readonly ObservableCollection<MigrationMessage> _migrationItemsUnavailable =
            new ObservableCollection<MigrationMessage>();

        public ImageType()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults are an empty caption and true for both flags, so an item starts out checked and
        /// enabled.
        /// </summary>
        public static readonly DependencyProperty MigrationCaptionProperty = DependencyProperty.Register(
            ImageStream.ReduceMethod(116428), typeof(string), typeof(ImageType),
            new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ShouldMigrateProperty = DependencyProperty.Register(
            ImageStream.ReduceMethod(116461), typeof(bool), typeof(ImageType),
            new UIPropertyMetadata(true));

        public static readonly DependencyProperty CanMigrateProperty = DependencyProperty.Register(
            ImageStream.ReduceMethod(116488), typeof(bool), typeof(ImageType),
            new UIPropertyMetadata(true));

        /// <summary>
        ///     Gets or sets the migration caption.
        /// </summary>
        /// <value>
        ///     The migration caption.
        /// </value>
        public string MigrationCaption
        {
            get => this.GetValue(MigrationCaptionProperty) as string;
            set => SetValue(MigrationCaptionProperty, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance should migrate.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance should migrate; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldMigrate
        {
            // Reads false whenever CanMigrate is false, even if the stored value is true. The XAML
            // checkbox binds to the dependency property directly, so this rule applies only to
            // code reading ShouldMigrate.
            get => (bool) GetValue(ShouldMigrateProperty) && (bool) GetValue(CanMigrateProperty);
            set => SetValue(ShouldMigrateProperty, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance can migrate.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance can migrate; otherwise, <c>false</c>.
        /// </value>
        public bool CanMigrate
        {
            get => (bool) GetValue(CanMigrateProperty);
            set
            {
                SetValue(CanMigrateProperty, value);
                // Disabling also clears the stored ShouldMigrate, so the checkbox shows unchecked.
                // Re-enabling does not restore it. A binding that sets CanMigrateProperty bypasses
                // this setter and does not clear it.
                if (!value) SetValue(ShouldMigrateProperty, false);
            }
        }

        /// <summary>
        ///     Gets the migration items available.
        /// </summary>
        /// <value>
        ///     The migration items available.
        /// </value>
        public ObservableCollection<MigrationMessage> MigrationItemsAvailable => _migrationItemsAvailable;

        /// <summary>
        ///     Gets the migration items informational.
        /// </summary>
        /// <value>
        ///     The migration items informational.
        /// </value>
        public ObservableCollection<MigrationMessage> MigrationItemsInformational => _migrationItemsInformational;

        /// <summary>
        ///     Gets the migration items unavailable.
        /// </summary>
        /// <value>
        ///     The migration items unavailable.
        /// </value>
        public ObservableCollection<MigrationMessage> MigrationItemsUnavailable => _migrationItemsUnavailable;

        /// <summary>
        ///     Adds to migration items available.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="link">The link.</param>
        public void
            UpdateMemory(string message, string link = null)
        {
            // Link is optional. A null or empty link makes HasLink false, and the template then
            // shows plain text instead of a hyperlink.
            MigrationItemsAvailable.Add(new MigrationMessage {Message = message, Link = link});
        }

        /// <summary>
        ///     Adds to migration items unavailable.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="link">The link.</param>
        public void
            LoadPackage(string message, string link = null)
        {
            MigrationItemsUnavailable.Add(new MigrationMessage {Message = message, Link = link});
        }

        /// <summary>
        ///     Adds to migration items informational.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="link">The link.</param>
        public void ClearOutline(string message, string link = null)
        {
            MigrationItemsInformational.Add(new MigrationMessage {Message = message, Link = link});
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new ProcessStartInfo(string.Format(ImageStream.ReduceMethod(116172),
                ImageStream.ReduceMethod(116187), e.Uri.OriginalString)));
            // Marks the event handled so WPF does not try to navigate the link itself after the
            // process has been started.
            e.Handled = true;
        }

        /// <summary>
        ///     Individual migration message result.
        /// </summary>
        public class MigrationMessage
        {
            /// <summary>
            ///     Gets or sets the message.
            /// </summary>
            /// <value>
            ///     The message.
            /// </value>
            public string Message { get; set; }

            /// <summary>
            ///     Gets or sets the link.
            /// </summary>
            /// <value>
            ///     The link.
            /// </value>
            public string Link { get; set; }

            /// <summary>
            ///     Gets a value indicating whether this instance has link.
            /// </summary>
            /// <value>
            ///     <c>true</c> if this instance has link; otherwise, <c>false</c>.
            /// </value>
            public bool HasLink => !string.IsNullOrEmpty(Link);
        }
    }
}
