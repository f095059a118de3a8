/*
 * Builds a diagnostic text for display in `keywordsList`: the machine hash, the indented JSON of
 * the current license, and the license service's debug lines.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxdaRex.WPF;
using Seldevel.Licensing;
using Seldevel.Utils;
using Newtonsoft.Json;

namespace IxdaRex
{
    public partial class ToolboxResolver : Window
    {
        public ToolboxResolver()
        {
            InitializeComponent();
            var text = string.Empty;
            text = "License" + MethodQueue.MachineMD5;
            text = text + "\r\n" + JsonConvert.SerializeObject(MainWindow.Instance.License, Formatting.Indented);
            text = text + "\r\n";
            try
            {
                text = text + string.Join("\r\n", MainWindow.Instance.LicenseService.GetDebugInfo(true, true));
            }
            catch
            {
                text = text + "Failed to GetDebugInfo";
            }
            
            // Removes leading and trailing '=' and '\n' characters only; '\r' is kept.
            var trimmed = text.Trim('=', '\n');
            
            keywordsList.Text = trimmed;
        }
    }
}
