using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Provides access to the test result notification web api.
    /// </summary>
    public class DialogTree
    {
        /// <summary>
        /// Represents an attachment of a notification.
        /// </summary>
        public class ToolboxScope
        {
            /// <summary>
            /// Initialize the wrapper.
            /// </summary>
            /// <param name="data">The data of the attachment.</param>
            /// <param name="name">The name of the attachment.</param>
            /// <param name="file">The file name of the attachment.</param>
            public ToolboxScope(byte[] data, string name, string file) { Content = data; Name = name; FileName = file; }
            public byte[] Content { get; private set; }
            public string Name { get; private set; }
            public string FileName { get; private set; }
        }

        /// <summary>
        /// Send a request to the web api to send a test result notification.
        /// </summary>
        /// <param name="adapter">Test result adapter object.</param>
        /// <param name="owners">Destination to send the notification.</param>
        /// <param name="owner">Username of the test result adapter registered on the server.</param>
        /// <param name="password">Password associated with the test result web api adapter.</param>
        /// <param name="subject">Subject of the notification.</param>
        /// <param name="message">Message of the notification.</param>
        /// <param name="references">References of the notification.</param>
        /// <param name="attachments">Attachments of the notification.</param>
        /// <param name="token">A CancellationToken for safely cancelling the operation.</param>
        /// <returns>Returns the response of the web api.</returns>
        public static async Task<string> SplitSymbol(Plugin adapter, string owners, string owner, string password, string subject, string message, string[] references, ToolboxScope[] attachments, CancellationToken token)
        {
            var result = string.Empty;

            // Null references or attachments become empty arrays so the join and loop below run
            // without null checks.
            if (null == references) references = new string[0];
            if (null == attachments) attachments = new ToolboxScope[0];

            using (HttpClient client = new HttpClient())
            using (MultipartFormDataContent content = new MultipartFormDataContent())
            {
                // Credentials travel as one "owner:password" text part named "username", not as a
                // header.
                content.Add(new StringContent(string.Format("{0}:{1}", owner, password), Encoding.UTF8, @"text/plain"), "username");
                content.Add(new StringContent(subject, Encoding.UTF8, @"text/plain"), "subject");
                content.Add(new StringContent(adapter.Platform, Encoding.UTF8, @"text/plain"), "platform");
                content.Add(new StringContent(adapter.ToString(), Encoding.UTF8, @"text/plain"), "version");
                // Builds "owners:X;ref1,ref2;message:Y". With no references the middle field is
                // empty, e.g. "owners:a;;message:hi".
                content.Add(new StringContent(string.Join(";", new[] { string.Concat("owners:", owners), string.Join(",", references), string.Concat("message:", message) }), Encoding.UTF8, @"text/plain"), "notify");

                // Each attachment becomes a file part whose form name and file name come from the
                // wrapper.
                foreach (var item in attachments)
                    content.Add(new ByteArrayContent(item.Content), item.Name, item.FileName);

                // Blanks the charset parameter on the multipart Content-Type header; each part
                // keeps its own UTF-8 charset.
                content.Headers.ContentType.CharSet = string.Empty;

                // The relative URI resolves against the support server's address, a setting of
                // the overrides file ("SupportTicketServer").
                client.BaseAddress = new Uri(FileService.ReduceMethod.Value<string>("SupportTicketServer"));
                var request = new HttpRequestMessage(HttpMethod.Post, @"tests/notifications");
                request.Content = content;
                // Fixed header value "anonymous:" plus Base64 of ":anonymous"; it never carries
                // the caller's credentials.
                request.Headers.TryAddWithoutValidation("Authorization", string.Concat("anonymous:", Convert.ToBase64String(Encoding.ASCII.GetBytes(":anonymous"))));
                request.Headers.TryAddWithoutValidation("User-Agent", string.Concat(adapter.Platform, ";", adapter.ToString()));

                var response = await client.SendAsync(request, token);
                // The body is read before the status check, so the error message carries only
                // status code and reason phrase.
                var info = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException("Error creating test result notification: " + response.StatusCode + ": " + response.ReasonPhrase);
                result = info;
            }

            // Empty only if the block exits without a reply, which here means an exception.
            return result;
        }
    }
}
