/*
 * Creates a button or a plain label according to Type and places the result on the panel. For any
 * other type, this method only adds an optional leading label and postfix label around the element
 * list. Label is used as the button text, the label text or the leading label.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class GeneralMetaControl : WPFMetaControl
    {
        #region Constructors

        public GeneralMetaControl()
        { }

        #endregion

        #region Public Methods

         public override FrameworkElement CreateWPFControl()
        {
            List<FrameworkElement> elements = new List<FrameworkElement>();

            switch (Type) {
                case MetaUI.ControlType.Button:
                    Button button = new Button();
                    button.Click += button_clicked;
                    button.Content = Label;
                    button.ToolTip = Hint;
                    elements.Add(button);
                    break;
                case MetaUI.ControlType.Label:
                    Label label = new Label();
                    // A label with no children stretches and wraps. The null check covers the case
                    // where no TextBlock is found in the label's visual tree.
                    if (Children == null || Children.Count == 0) {
                        label.HorizontalAlignment = HorizontalAlignment.Stretch;
                        var tb = WpfMetaHelper.GetChildOfType<TextBlock>(label);
                        if(tb != null) {
                            tb.TextWrapping = TextWrapping.WrapWithOverflow;
                        }
                    } else {
                        // A label that has children stays left-aligned.
                        label.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                    label.Padding = new Thickness(0);
                    label.Content = Label;
                    label.ToolTip = Hint;
                    elements.Add(label);
                    break;
            }

            // if its not a button or label, then its likely a text entry or file system type control, which may have labels
            if (Type != MetaUI.ControlType.Button && Type != MetaUI.ControlType.Label) {
                // Inserted first so it precedes any other element. Unlike the postfix label, it
                // gets no tooltip.
                if (!string.IsNullOrEmpty(Label)) {
                    LabelCtrl = new Label();
                    LabelCtrl.Padding = new Thickness(0);
                    LabelCtrl.Content = Label;
                    elements.Insert(0, LabelCtrl);
                }

                string postLabelStr = this.GetAttribute<string>("postfix");
                if (!string.IsNullOrEmpty(postLabelStr)) {
                    PostLabel = new Label();
                    PostLabel.Padding = new Thickness(0);
                    PostLabel.Content = postLabelStr;
                    PostLabel.ToolTip = Hint;
                    elements.Add(PostLabel);
                }
            }

            PlaceElementsOnPanel(elements);
            return Element;
        }

        #endregion
    }
}
