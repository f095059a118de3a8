using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
   /// <summary>
   /// Checks whether a web server can bind a port, and reserves that address for the current user.
   /// </summary>
   public static class TemplateQueue
   {
      /// <summary>
      /// Adds no middleware and no services of its own; the host exists only to bind the address.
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
            return WaitHandle.WaitAny(new[] { keywordsList.ApplicationStarted.WaitHandle, keywordsList.ApplicationStopping.WaitHandle }) == 0;
         }

         internal bool UncheckGroup()
         {
            return keywordsList.ApplicationStopped.WaitHandle.WaitOne();
         }
      }

      /// <summary>
      /// Returns true only after the server has started and stopped again; any exception while
      /// building, binding or stopping yields false.
      /// </summary>
      public static async Task<bool> UncheckGroup(uint keywordsList)
      {

         CancellationTokenSource pathHandle = default(CancellationTokenSource);
         TextFileAttribute userData = default(TextFileAttribute);
         Task<bool> versionLength = default(Task<bool>);
         IWebHost databaseState = default(IWebHost);

         // Only index 0 is filled, so the returned array must have at least one slot.
         string[] codepage = TreeNodeQueue.ReduceMethod(1);
         codepage[0] = string.Format(ImageStream.ReduceMethod(6385), keywordsList);
         string[] array = codepage;
         IWebHostBuilder serverBuilder = new WebHostBuilder()
            .UseUrls(array)
            .UseStartup<StubInvoker>()
            .UseKestrel();

         try {
            IWebHost host = serverBuilder.Build();
            databaseState = host;

            try {
               IApplicationLifetime applicationLifetime = host.Services.GetService<IApplicationLifetime>();

               userData = new TextFileAttribute();
               userData.keywordsList = applicationLifetime;

               // Both waits run on pool threads so the lifetime signals can be awaited without
               // blocking this method.
               Task<bool> start = Task.Run((Func<bool>)userData.ReduceMethod);
               Task<bool> done = Task.Run((Func<bool>)userData.UncheckGroup);

               versionLength = done;
               pathHandle = new CancellationTokenSource();

               host.Start();
               await start;
               pathHandle.Cancel();
               // Stopping is what raises ApplicationStopped, so it must come before awaiting done
               // or that wait never ends.
               userData.keywordsList.StopApplication();
               await done;
               userData = null;
               versionLength = null;
               pathHandle = null;
            }
            finally {
               // Disposing in finally releases the port even when a wait throws.
               if (userData != null) {
                  userData.keywordsList.StopApplication();
               }
               if (databaseState != null) {
                  ((IDisposable)databaseState).Dispose();
               }
            }

            databaseState = null;
            return true;
         }
         catch (IOException) {
            // Both handlers map any failure, including a port already in use, to false.
            return false;
         }
         catch (Exception) {
            return false;
         }
      } 

      public static bool ReduceMethod(uint keywordsList)
      {
         // Running on the pool keeps the awaits from resuming on the caller's synchronization
         // context, so blocking on Result from a UI thread does not deadlock.
         return Task.Run(async () => await UncheckGroup(keywordsList)).Result;
      }

      /// <summary>
      /// Runs a program from the system directory with the port, domain and user name formatted
      /// into its arguments; whatever ViewDesigner.UncheckGroup returns is passed back.
      /// </summary>
      public static DatabaseAttribute UpdateMemory(uint keywordsList)
      {
         string userDomainName = Environment.UserDomainName;
         string userName = Environment.UserName;
         string fileName = Path.Combine(Environment.SystemDirectory, ImageStream.ReduceMethod(118990));
         string arguments = string.Format(ImageStream.ReduceMethod(119009), keywordsList, userDomainName, userName);
         return ViewDesigner.UncheckGroup(fileName, arguments);
      }
   }
}
