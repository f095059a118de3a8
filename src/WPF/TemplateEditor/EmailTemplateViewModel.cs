using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxdaRex.WPF.TemplateEditor
{
    /// <summary>
    /// The e-mail template editor's view model (ClientFactory, opened from an alert page's
    /// TemplateEditor call): the subject, text and HTML templates, the one being edited
    /// (TemplateType), their previews rendered by the page's renderer, the template variables, and
    /// the commands that insert a variable and close the editor with or without saving.
    /// </summary>
    public class EmailTemplateViewModel : IEmailTemplateViewModel
    {
        private readonly Func<string, bool, string> renderTemplate;
        private string htmlTemplate;
        private string textTemplate;
        private string subjectTemplate;
        private PartitionTree templateType = PartitionTree.Html;

        public EmailTemplateViewModel(Func<string, bool, string> renderTemplate, IDictionary<string, string> templateVariables)
        {
            this.renderTemplate = renderTemplate;
            TemplateVariables = templateVariables;
            InjectTemplateVariableCommand = new QueueDesigner<string>(variable => TargetTemplate = (TargetTemplate ?? string.Empty) + variable);
            SaveCommand = new QueueDesigner<DriveContext>(editor =>
            {
                if (editor is ClientFactory window)
                    window.ReduceMethod(true);
                else
                    editor.ReduceMethod();
            });
            CancelCommand = new QueueDesigner<DriveContext>(editor => editor.ReduceMethod());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string HtmlTemplate
        {
            get { return htmlTemplate; }
            set
            {
                htmlTemplate = value;
                OnPropertyChanged(nameof(HtmlTemplate));
                OnPropertyChanged(nameof(HtmlTemplatePreview));
                OnPropertyChanged(nameof(TargetTemplate));
            }
        }

        public string TextTemplate
        {
            get { return textTemplate; }
            set
            {
                textTemplate = value;
                OnPropertyChanged(nameof(TextTemplate));
                OnPropertyChanged(nameof(TextTemplatePreview));
                OnPropertyChanged(nameof(TargetTemplate));
            }
        }

        public string SubjectTemplate
        {
            get { return subjectTemplate; }
            set
            {
                subjectTemplate = value;
                OnPropertyChanged(nameof(SubjectTemplate));
                OnPropertyChanged(nameof(SubjectTextPreview));
            }
        }

        /// <summary>The template being edited: the HTML or the text body, as TemplateType says.</summary>
        public string TargetTemplate
        {
            get { return TemplateType == PartitionTree.Html ? HtmlTemplate : TextTemplate; }
            set
            {
                if (TemplateType == PartitionTree.Html)
                    HtmlTemplate = value;
                else
                    TextTemplate = value;
            }
        }

        public PartitionTree TemplateType
        {
            get { return templateType; }
            set
            {
                templateType = value;
                OnPropertyChanged(nameof(TemplateType));
                OnPropertyChanged(nameof(TargetTemplate));
            }
        }

        public string TextTemplatePreview => renderTemplate(TextTemplate ?? string.Empty, false);

        public string HtmlTemplatePreview => renderTemplate(HtmlTemplate ?? string.Empty, true);

        public string SubjectTextPreview => renderTemplate(SubjectTemplate ?? string.Empty, false);

        public QueueDesigner<string> InjectTemplateVariableCommand { get; }

        public IDictionary<string, string> TemplateVariables { get; }

        public QueueDesigner<DriveContext> SaveCommand { get; }

        public QueueDesigner<DriveContext> CancelCommand { get; }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
