using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Seldevel.Alerts;
using Seldevel.ExceptionManagement;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Downloads content from a base URI into temporary files.
    /// </summary>
    public class ToolbarConverter : StreamType
    {
        readonly Uri baseUri;
        AspectConverter progressChanged;
        FormLoader downloadCompleted;

        /// <summary>
        /// Creates a new <see cref="ToolbarConverter"/> that points to the given URI.
        /// </summary>
        public ToolbarConverter(Uri queryPosition)
        {
            baseUri = queryPosition;
        }

        /// <summary>
        /// Gets the base URI.
        /// </summary>
        public Uri HideFile => baseUri;

        /// <summary>
        /// Fires when the data download is in progress.
        /// </summary>
        public event AspectConverter AttachProject
        {
            add => progressChanged += value;
            remove => progressChanged -= value;
        }

        /// <summary>
        /// Fires when the data download is complete.
        /// </summary>
        public event FormLoader CloneServer
        {
            add => downloadCompleted += value;
            remove => downloadCompleted -= value;
        }

        /// <summary>
        /// Asynchronously downloads the contents from the base URI into a temporary file.
        /// </summary>
        public async Task<FileInfo> ClearActivator(string queryPosition)
        {
            FileInfo file;
            string tempPath;

            // The WebClient and its handlers live only for a single download and are disposed when
            // the call ends.
            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += DisconnectAspect;
                client.DownloadFileCompleted += SplitComponent;

                // GetTempFileName creates an empty file on disk, so the download overwrites an
                // existing file. That file is not deleted here and belongs to the caller.
                tempPath = Path.GetTempFileName();
                // The argument is Base64-encoded before it is added as a query to the base URI, so
                // the server receives the encoded form and not the raw string.
                await client.DownloadFileTaskAsync(baseUri.AddQuery(queryPosition.ToBase64String()), tempPath);

                file = new FileInfo(tempPath);

                // This check runs after the await, so it only covers the file having gone missing
                // after a successful download.
                if (!file.Exists)
                    throw new NullReferenceException($"Temporary file does not exist: '{tempPath}'");
            }

            return file;
        }

        void SplitComponent(object sender, System.ComponentModel.AsyncCompletedEventArgs e) => downloadCompleted?.Invoke();
        /// <summary>
        /// TotalBytesToReceive is -1 when the server sends no length, so listeners must not divide
        /// by it blindly.
        /// </summary>
        void DisconnectAspect(object sender, DownloadProgressChangedEventArgs e) => progressChanged?.Invoke(e.BytesReceived, e.TotalBytesToReceive);
    }
}
