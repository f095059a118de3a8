using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using IxdaRex.WPF;
using Seldevel.Controller;

namespace IxdaRex
{
    public partial class AddinSerializer
    {
        public AddinSerializer(ConditionInfo purpose = ConditionInfo.keywordsList)
        {
            Owner = MainWindow.Instance;
            InitializeComponent();
            _windowPurpose = purpose;
            switch (purpose)
            {
                case ConditionInfo.keywordsList:
                    break;
                case ConditionInfo.pathHandle:
                    Title = ImageStream.ReduceMethod(92201);
                    PromptLabel.Visibility = Visibility.Collapsed;
                    InputTextBox.Visibility = Visibility.Collapsed;
                    MessageText.Visibility = Visibility.Visible;
                    MessageText.Text = ImageStream.ReduceMethod(92272);
                    break;
               case ConditionInfo.userData:
                    Title = ImageStream.ReduceMethod(92343);
                    PromptLabel.Content = ImageStream.ReduceMethod(92396);
                    InputTextBox.IsReadOnly = true;
                    break;
            }
        }

        public long SentinelID
        {
            get => _sentinelId;
            set => _sentinelId = value;
        }

        public string AutoConfigMagicUrl
        {
            get => _autoConfigMagicUrl;
            set => _autoConfigMagicUrl = value;
        }

        private ConditionInfo _purpose => _windowPurpose;
        private long _sentinelId;
        private string _autoConfigMagicUrl;
        private readonly ConditionInfo _windowPurpose;

        private void OpenLink(string link)
        {
            StringBuilder title = new StringBuilder();
            string quote = ImageStream.ReduceMethod(91453);
            string plus = ImageStream.ReduceMethod(91466);
            link = link.Insert(6, plus);

            title.Append(ImageStream.ReduceMethod(91473))
                 .Append(ImageStream.ReduceMethod(91506))
                 .AppendFormat(ImageStream.ReduceMethod(91636), quote, link, quote, quote)
                 .AppendFormat(ImageStream.ReduceMethod(91884), plus, plus);

            System.Diagnostics.Process.Start(title.ToString());
        }
        
        /// <summary>
        /// Gets the link that opens the configuration page of the given sentinel.
        /// </summary>
        private async Task<string> GetConfigLinkAsync(ClientSentinelInfo sentinel)
        {
            return await MainWindow.Instance.PingServer.GetSentinelConfigLink(sentinel.UniqueID);
        }

        private async Task<ClientSentinelInfo> CreateSentinelAsync()
        {
            var createTask = MainWindow.Instance.PingServer.CreateSentinel(InputTextBox.Text);
            GroupHelper.UpdateMemory(ImageStream.ReduceMethod(165286),
                                     createTask,
                                     MainWindow.Instance,
                                     ImageStream.ReduceMethod(165321),
                                     new TimeSpan(1500L),
                                     true,
                                     null,
                                     false,
                                     DiskLoader.Value);
            return await createTask;
        }

        // Get a ClientSentinelInfo from the sentinel ID
        private async Task<ClientSentinelInfo> GetSentinelInfoAsync()
        {
            return (await MainWindow.Instance.PingServer.GetSentinelInfo(SentinelID)).Info;
        }

        private async void Copy_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_purpose == ConditionInfo.userData)
                {
                    Close();
                    Clipboard.SetDataObject(InputTextBox.Text);
                }

                if (_purpose == ConditionInfo.pathHandle)
                {
                    Close();
                    var sentinel = await GetSentinelInfoAsync();
                    Clipboard.SetDataObject(await GetConfigLinkAsync(sentinel));
                }

                else if (_purpose == ConditionInfo.keywordsList)
                {
                    if (string.IsNullOrEmpty(InputTextBox.Text))
                        throw new Exception(ImageStream.ReduceMethod(165350));
                    Close();

                    var ping = await CreateSentinelAsync();
            
                    Clipboard.SetDataObject(await GetConfigLinkAsync(ping));
                }
            }
            catch (Exception exception)
            {
                MainWindow.ExceptionHandler.TestDirectory(exception);
            }
        }

        private async void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_purpose == ConditionInfo.userData)
                {
                    Close();
                    OpenLink(InputTextBox.Text);
                    return;
                }

                if (_purpose == ConditionInfo.pathHandle)
                {
                    var sentinel = await GetSentinelInfoAsync();

                    Close();
                    var key = await GetConfigLinkAsync(sentinel);
                    OpenLink(key);
                }

                else
                {
                    if (string.IsNullOrEmpty(InputTextBox.Text))
                        throw new Exception(ImageStream.ReduceMethod(165389));
                    var ping = await CreateSentinelAsync();
                    Close();

                    var key = await GetConfigLinkAsync(ping);
                    OpenLink(key);
                }
            }
            catch (Exception exception)
            {
                MainWindow.ExceptionHandler.TestDirectory(exception);
            }
        }
    }
}
