/*
 * Email template editor view-model. Subject and body templates are settable, their text and HTML
 * previews are getters, and TemplateType picks Text or Html. Since it implements
 * INotifyPropertyChanged, bound previews refresh only when PropertyChanged is raised for them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace IxdaRex.WPF.TemplateEditor
{
    public interface IEmailTemplateViewModel : INotifyPropertyChanged
    {
        string TargetTemplate
        {
            get; set;
        }

        string TextTemplatePreview
        {
            get;
        }

        string HtmlTemplatePreview
        {
            get;
        }

        string SubjectTemplate
        {
            get; set;
        }

        PartitionTree TemplateType
        {
            get; set;
        }

        string SubjectTextPreview
        {
            get;
        }

        /// <summary>
        /// Takes a string command parameter, the same type as the TemplateVariables keys.
        /// </summary>
        QueueDesigner<string> InjectTemplateVariableCommand
        {
            get;
        }

        IDictionary<string, string> TemplateVariables
        {
            get;
        }

        QueueDesigner<DriveContext> SaveCommand
        {
            get;
        }

        QueueDesigner<DriveContext> CancelCommand
        {
            get;
        }
    }
}
