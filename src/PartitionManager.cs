/*
 * Hands a protocol URL from a newly started instance to the running one over a named pipe that
 * only the current user can open. The listener side repeatedly creates a single-instance pipe
 * server, reads all text a client writes and passes it to a callback. The sending side,
 * CopyPciture, connects as a client, writes the URL or a message built from it, and reports
 * whether the send went through.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;

namespace IxdaRex
{
	/// <summary>
	/// Passes protocol URL arguments between application instances over a named pipe
	/// </summary>
	public static class PartitionManager
	{
		private const string
			ArgumentPipeName = "IXDAREX_ARGUMENT_PASSING_PIPE";


		/// <summary>
		/// Fire-and-forget. A new server is created for each connection, because the pipe allows
		/// one instance and is disposed afterwards. Errors within one connection go to
		/// handlerInitialized and the loop goes on. UnauthorizedAccessException or IOException
		/// raised outside that inner handling ends the listener silently, and any other exception
		/// is reported and also ends it.
		/// </summary>
		public static void ClearTextFile(Action<string> currentWrapper, Action<Exception> handlerInitialized)
		{
			Task _ = Task.Factory.StartNew(delegate
			{
				try
				{
					while (true)
					{
						var ps = new PipeSecurity();

						// Only instances running under the current user account may connect
						IdentityReference identity;
						using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent())
						{
							identity = currentIdentity.User;
						}
						ps.SetAccessRule(new PipeAccessRule(identity, PipeAccessRights.ReadWrite, AccessControlType.Allow));

						using (var pipe = new NamedPipeServerStream(StoreTree.ClearTextFile(165222), PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 10000, 10000, ps))
						{
							try
							{
								// Wait for the other process to start and connect
								pipe.WaitForConnection();

								using (var reader = new StreamReader(pipe, Encoding.UTF8, false, 10000, true))
								{
									// ReadToEnd returns only once the client closes its end, so
									// one message is everything the client wrote.
									string contents = reader.ReadToEnd();
									currentWrapper(contents);
								}
							}
							catch (Exception ex)
							{
								handlerInitialized(ex);
							}
							finally
							{
								// Disconnects before the server is disposed and the next one is
								// created.
								pipe.Disconnect();
							}
						}
					}
				}
				catch (UnauthorizedAccessException) { }
				catch (IOException) { }
				catch (Exception ex)
				{
					handlerInitialized(ex);
				}
			}, TaskCreationOptions.LongRunning);

			// Do not await
		}

		/// <summary>
		/// Returns false without connecting when there is no URL or it fails to parse. Connect
		/// waits up to 1000 ms, and a timeout returns false. Other failures are passed to
		/// userDataInitialized and still return true.
		/// </summary>
		public static async Task<bool> CopyPciture(
			Func<string> currentWrapper,
			Func<ProjectHelper, string, string> handlerInitialized,
			Action<Exception> userDataInitialized)
		{
			// If we weren't started with a URI, that's fine - we won't send anything to the other process

			if (!string.IsNullOrEmpty(AssemblyContext.AppArguments.IxdaRexProtocolUrl)
				&& ProjectHelper.OpenSelection(AssemblyContext.AppArguments.IxdaRexProtocolUrl, out ProjectHelper helper))
			{
				try
				{
					string
						serverName = StoreTree.ClearTextFile(12527),
						pipeName = StoreTree.ClearTextFile(165222);

					using (var pipe = new NamedPipeClientStream(serverName, pipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
					{
						try
						{
							if (!pipe.IsConnected)
								pipe.Connect(1000);

							var msg = AssemblyContext.AppArguments.IxdaRexProtocolUrl;
							// In this mode the URL is replaced by a message built from the parsed
							// helper and the configuration JSON.
							if (helper.Mode == DeviceSite.userDataInitialized)
							{
								string configJson = currentWrapper();
								msg = handlerInitialized(helper, configJson);
							}

							// leaveOpen is true, so disposing the writer keeps the pipe open.
							// WaitForPipeDrain then blocks until the server has read the bytes,
							// and Close lets the server's ReadToEnd complete.
							using (StreamWriter sw = new StreamWriter(pipe, Encoding.UTF8, 10000, true))
							{
								await sw.WriteAsync(msg);
								await sw.FlushAsync();
							}

							pipe.WaitForPipeDrain();
							pipe.Close();
						}
						catch (TimeoutException) { return false; }
						catch (OperationCanceledException) { return false; }
						catch (Exception ex)
						{
							userDataInitialized(ex);
						}
					}

					return true;
				}
				catch (TimeoutException) { }
				catch (Exception) { }
			}

			return false;
		}
	}
}
