/*
 * Builds a MIME message from the email settings, a recipient list, text and optional HTML bodies
 * and optional attachments, then sends it over one MailKit SMTP connection. Checks on the return
 * address, server name and each recipient run before connecting and throw SMTPSetupException.
 * Connect, optional authentication and send share one 15-second cancellation budget. A
 * cancellation comes back as a plain Exception with a localized timeout text.
 */
using MimeKit;
using MailKit;
using MailKit.Security;
using MailKit.Net.Smtp;
using Seldevel.Settings.Server;
using System.Security.Cryptography.X509Certificates;
using Seldevel.Settings;
using Seldevel.Common;
using System.Net.Security;
using System.Threading;
using System.Text;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Seldevel.Alerts
{
	/// <summary>
	/// Holds the file name and stream for one attachment. The file name also feeds the attachment's
	/// content ID.
	/// </summary>
	public class SmtpAttachment
	{
		public SmtpAttachment()
		{
		}

		public string FileName { get; set; }
		public System.IO.Stream DataStream { get; set; }
	}

	public class SMTPSetupException : Exception
	{

		public SMTPSetupException()
		{
		}

		public SMTPSetupException(string message) : base(message)
		{
		}

		public SMTPSetupException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	/// <summary>
	/// A utilitiy class with methods that can be used to send email
	/// </summary>
	public static class SmtpUtil
	{
		/// <summary>
		/// Accepts the server certificate only when the TLS handshake reported no policy errors.
		/// </summary>
		private static bool ValidateServerCert(object sender, X509Certificate certificate, X509Chain chain,
			SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

		public static async Task SendEmail(EmailSettings emailSettings, string to, string subject, string body,
			string htmlBody, IEnumerable<SmtpAttachment> attachments = null)
		{
			var message = new MimeMessage();


			// A bad return address, a missing server name or any recipient that will not parse
			// throws before a connection is opened, so nothing is sent.
			if (!InternetAddress.TryParse(Encoding.UTF8.GetBytes(emailSettings.ReturnAddress), out var returnAddress))
				throw new SMTPSetupException(string.Format(ProductContent.Get(PhraseKey.SMTPInvalidReturnAddressFmt), emailSettings.ReturnAddress));

			if (string.IsNullOrEmpty(emailSettings.SmtpServer))
				throw new SMTPSetupException(ProductContent.Get(PhraseKey.SMTPMissingSMTPServer));

			message.From.Add(returnAddress);
			message.ReplyTo.Add(returnAddress);

			// Recipients may be separated by semicolons or commas. Empty pieces left by doubled
			// separators are dropped.
			string[] recipSet = to.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

			for (var i = 0; i < recipSet.Length; ++i)
			{
				var recipient = recipSet[i];
				if (InternetAddress.TryParse(recipient, out var recipientAddress))
					message.To.Add(recipientAddress);
				else
					throw new SMTPSetupException(string.Format(ProductContent.Get(PhraseKey.SMTPInvalidRecipientFmt), recipient));
			}

			message.Subject = subject;

			var bodyBuilder = new BodyBuilder();
			bodyBuilder.TextBody = body;
			if (htmlBody != null)
				bodyBuilder.HtmlBody = htmlBody;

			if (attachments != null)
				foreach (var attachment in attachments)
				{
					var bodyAttachment = bodyBuilder.Attachments.Add(attachment.FileName, attachment.DataStream);
					(bodyAttachment).ContentId = GenTracer.GetResource(attachment.FileName);
				}

			message.Body = bodyBuilder.ToMessageBody();

			try
			{
				// A single 15-second budget, started here, covers connect, authentication and
				// send. The disconnect uses a fresh token and is not bounded by it.
				var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(15));
				using (var client = new SmtpClient())
				{
					client.ServerCertificateValidationCallback = ValidateServerCert;

					var token = cancel.Token;

					await client.ConnectAsync(emailSettings.SmtpServer, emailSettings.ServerPort, emailSettings.UseStartTls ? SecureSocketOptions.StartTls : SecureSocketOptions.None, token);

					//always remove xoauth2
					var removed = client.AuthenticationMechanisms.Remove(HDebug.ReferenceKey.ReadyOnly(161301));

					if (emailSettings.UseSmtpAuth)
					{
						// The request is rejected only when both credentials are empty. A username
						// without a password, or a password without a username, is passed on to
						// the server.
						if(string.IsNullOrEmpty(emailSettings.SmtpServerUsername) && string.IsNullOrEmpty(emailSettings.SmtpServerPassword))
						{
							throw new SMTPSetupException(ProductContent.Get(PhraseKey.SMTPMissingSmtpUserPass));
						}

						await client.AuthenticateAsync(emailSettings.SmtpServerUsername, emailSettings.SmtpServerPassword, token);
					}


					await client.SendAsync(message, token);
					await client.DisconnectAsync(true, new CancellationToken());
				}
			}
			catch (OperationCanceledException)
			{
				// A cancellation, including the 15-second timeout, is rethrown as a plain
				// Exception carrying the localized timeout text. Other exceptions propagate
				// unchanged.
				throw new Exception(ProductContent.Get(PhraseKey.SMTPTimeoutFailure));
			}
		}
	}
}
