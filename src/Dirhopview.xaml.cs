/*
 * A hop row that always serves as the final row. It keeps two flags whose setters raise
 * property-changed only when the value actually changes. ReduceMethod refreshes the row from new
 * settings and then fires the base change notifications.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Seldevel.Model;

namespace IxdaRex
{
    public class DirectoryOptions : WPF.HopRow
    {
        private bool finalDestinationReached;
        private bool hasHopRows;
        public DirectoryOptions(ProjectSet settings, Seldevel.Settings.DisplaySettings displaySettings, AssistantQueue helper) : base(settings, displaySettings, helper)
        {
            // The constructor marks the row as final, gives it the keyword list as its hop graph
            // and hides its hop circle.
            IsFinalRow       = true;
            HopGraph         = PathSettings.keywordsList;
            HopCircleVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// The event-args objects are built once and reused for every change notification of their
        /// property.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs FinalDestinationReachedChangedArgs = new System.ComponentModel.PropertyChangedEventArgs(ImageStream.ReduceMethod(107575));
        private static readonly System.ComponentModel.PropertyChangedEventArgs HasHopRowsChangedArgs = new System.ComponentModel.PropertyChangedEventArgs(ImageStream.ReduceMethod(107622));

        public bool FinalDestinationReached
        {
            get { return finalDestinationReached; }
            set
            {
                if (finalDestinationReached != value)
                {
                    finalDestinationReached = value;
                    OnPropertyChanged(FinalDestinationReachedChangedArgs);
                }
            }
        }
        public bool HasHopRows
        {
            get { return hasHopRows; }
            set
            {
                if (hasHopRows != value)
                {
                    hasHopRows = value;
                    OnPropertyChanged(HasHopRowsChangedArgs);
                }
            }
        }

        /// <summary>
        /// The row is updated first, so listeners notified afterwards read the new values.
        /// </summary>
        public void ReduceMethod(ProjectSet settings)
        {
            Update(settings);
            FireChangeNotifications();
        }
    }
}
