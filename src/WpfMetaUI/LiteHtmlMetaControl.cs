/*
 * Renders the control's Content as HTML onto a Canvas through NodeSerializer. It uses a stylesheet
 * read from an embedded resource and the tree's script engine. The control holds no value:
 * GetControlValue returns an empty string, and setting the control or setting value does nothing.
 */
using IxdaRex;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class LiteHtmlMetaControl : WPFMetaControl
    {
        #region Constructors

        public LiteHtmlMetaControl()
        { }

        #endregion

        #region Fields

        private NodeSerializer _htmlElem;
        private Canvas         _canvas = new Canvas();

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the embedded stylesheet on each call and throws when the resource is missing from
        /// the assembly.
        /// </summary>
        private string Css()
        {
            using (var stream = Assembly.GetAssembly(typeof(LiteHtmlMetaControl)).GetManifestResourceStream("IxdaRex.WPF.StyleSheets.wpf-meta-master.css"))
            {
                if (stream == null) {
                    throw new Exception("MetaUI LiteHtml css resource does not exist");
                }

                using (var sd = new System.IO.StreamReader(stream)) {
                    string result = sd.ReadToEnd();
                    return result;
                }

            }
        }

        #endregion

        #region Public Methods

         public override FrameworkElement CreateWPFControl()
        {
            List<FrameworkElement> elements = new List<FrameworkElement>();

            // The canvas is created with the field, so every call renders into that same canvas
            // instance.
            _htmlElem = new IxdaRex.NodeSerializer(_canvas, Css(), null);
            _htmlElem.JSEngine = WPFTree.JSEngine;

            elements.Add(_canvas as FrameworkElement);

            PlaceElementsOnPanel(elements);

            // Content is handed to the renderer only after the canvas has been placed on the
            // panel.
            _htmlElem.AttachAspect(Content);
            return Element;
        }

        public override object GetControlValue()
        {
            return "";
        }

        public override void SetControlValue(object newValue)
        {
        }

        public override void Sync()
        {
            base.Sync();
        }

        public override void SetSettingValue()
        {
        }
        #endregion
    }
}
