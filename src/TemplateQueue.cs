/*
 * Checks whether an HTTP server can start on a given port. It builds a minimal Kestrel host with
 * an empty pipeline, starts it, waits for the started-or-stopping signal, then stops and disposes
 * it. Success returns true and any exception returns false. A synchronous wrapper blocks on that
 * check, and a third method builds a process launch from a system-directory executable with the
 * port, user domain and user name.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
   public static class TemplateQueue
   {
      /// <summary>
      /// Startup with no middleware and only the default service provider, which is enough for the
      /// host to build and listen.
      /// </summary>
      private class StubInvoker : IStartup
      {
         public void Configure(IApplicationBuilder app)
         {
         }

         public IServiceProvider ConfigureServices(IServiceCollection services)
         {
            return services.BuildServiceProvider();
         }
      }

      /// <summary>
      /// Blocking waits on the host lifetime signals. The waits have no timeout, so each returns only
      /// once a signal it watches fires.
      /// </summary>
      private sealed class TextFileAttribute
      {
         public IApplicationLifetime keywordsList;

         internal bool ReduceMethod()
         {
            // WaitAny returns the index of the signalled handle, so true means started fired first
            // and false means stopping did.
            return WaitHandle.WaitAny(new[] { keywordsList.ApplicationStarted.WaitHandle, keywordsList.ApplicationStopping.WaitHandle }) == 0;
         }

         internal bool UncheckGroup()
         {
            return keywordsList.ApplicationStopped.WaitHandle.WaitOne();
         }
      }

      public static async Task<bool> UncheckGroup(uint port)
      {

         CancellationTokenSource cancellation = default(CancellationTokenSource);
         TextFileAttribute lifetimeWaits = default(TextFileAttribute);
         Task<bool> stopped = default(Task<bool>);
         IWebHost webHost = default(IWebHost);

         // The array from TreeNodeQueue gets its first slot set to a formatted address that
         // contains the port.
         string[] urls = TreeNodeQueue.ReduceMethod(1);
         urls[0] = string.Format(ImageStream.ReduceMethod(6385), port);
         IWebHostBuilder serverBuilder = new WebHostBuilder()
            .UseUrls(urls)
            .UseStartup<StubInvoker>()
            .UseKestrel();

         try {
            IWebHost host = serverBuilder.Build();
            webHost = host;

            try {
               IApplicationLifetime applicationLifetime = host.Services.GetService<IApplicationLifetime>();

               lifetimeWaits = new TextFileAttribute();
               lifetimeWaits.keywordsList = applicationLifetime;

               // Both waits run on thread-pool threads, because each one blocks until its signal
               // fires.
               Task<bool> start = Task.Run((Func<bool>)lifetimeWaits.ReduceMethod);
               Task<bool> done = Task.Run((Func<bool>)lifetimeWaits.UncheckGroup);

               stopped = done;
               cancellation = new CancellationTokenSource();

               host.Start();
               await start;
               cancellation.Cancel();
               lifetimeWaits.keywordsList.StopApplication();
               await done;
               lifetimeWaits = null;
               stopped = null;
               cancellation = null;
            }
            finally {
               // lifetimeWaits is still set here only when an exception cut the sequence short;
               // the host is disposed on every path that built it.
               if (lifetimeWaits != null) {
                  lifetimeWaits.keywordsList.StopApplication();
               }
               if (webHost != null) {
                  ((IDisposable)webHost).Dispose();
               }
            }

            webHost = null;
            return true;
         }
         catch (IOException) {
            return false;
         }
         catch (Exception) {
            return false;
         }
      } 

      public static bool ReduceMethod(uint port)
      {
         // Runs the async check on the thread pool and blocks on Result, so callers get a plain
         // bool.
         return Task.Run(async () => await UncheckGroup(port)).Result;
      }

      public static DatabaseAttribute UpdateMemory(uint port)
      {
         string userDomainName = Environment.UserDomainName;
         string userName = Environment.UserName;
         // The executable name and argument format come from ImageStream by constant keys; the
         // arguments combine the port with the current domain and user name, and ViewDesigner
         // turns them into the returned DatabaseAttribute.
         string fileName = Path.Combine(Environment.SystemDirectory, ImageStream.ReduceMethod(118990));
         string arguments = string.Format(ImageStream.ReduceMethod(119009), port, userDomainName, userName);
         return ViewDesigner.UncheckGroup(fileName, arguments);
      }
   }
}
