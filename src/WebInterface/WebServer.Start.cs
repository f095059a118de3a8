/*
 * Hosts a self-contained OWIN web server. StartInternal builds a pipeline of exception catching,
 * basic authentication and Nancy on UrlAndPort and keeps it running. Start awaits such a task and
 * turns listener start-up failures into descriptive exceptions passed to OnThreadException.
 */
using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;

using Microsoft.Owin.Hosting;

using Nancy.Owin;

using Owin;

using IxdaRex;

namespace WebInterface
{
	public static partial class WebServer
	{
		/// <summary>
		/// Every filter requires OnThreadException to be set, so when it is null no clause matches
		/// and the exception escapes this async void method.
		/// </summary>
		static async void Start(Task task)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (TargetInvocationException ex) when (OnThreadException != null && ex.InnerException is HttpListenerException && ((HttpListenerException)ex.InnerException).NativeErrorCode == 183)
			{
				OnThreadException(
					new Exception(ex.InnerException.Message +
								  " starting internal web server, port already in use." + UrlAndPort, ex));
			}
			catch (TargetInvocationException ex) when (OnThreadException != null && ex.InnerException is HttpListenerException && ((HttpListenerException)ex.InnerException).NativeErrorCode == 5)
			{
				OnThreadException(new Exception(ex.InnerException.Message +
												" starting internal web server.  Grant permission by executing this command while elevated:\r\n netsh http add urlacl url=" +
												UrlAndPort + " user=%USERNAME% listen=yes",ex));
			}
			catch (Exception ex) when (OnThreadException != null)
			{
				OnThreadException(ex);
			}
		}

		static async Task StartInternal()
		{
			var nancyOptions = new NancyOptions();

			// The host stays open because Task.Delay(-1) never completes.
			using (var _ = WebApp.Start(UrlAndPort, (appBuilder) =>
			{
				appBuilder.Use<ExceptionCatcherMiddleware>();

				// The lambda reads _settings on each call, so the middleware sees its current
				// value.
				appBuilder.Use(typeof(BasicAuthMiddleware), new Func<MethodType>(() => _settings));

				appBuilder.UseNancy(nancyOptions);
			}))
				await Task.Delay(-1);
		}
	}
}
