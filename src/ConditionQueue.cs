/*
 * Downloads the file at a fixed URI to a local path and relays the WebClient's progress and
 * completion through two events of its own. The constructor stores the URI; UncheckGroup creates a
 * WebClient, wires its events to private handlers, awaits the download and returns a FileInfo for
 * the written file. Subscribers live in two delegate fields whose add and remove accessors update
 * them without locks.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
   public class ConditionQueue : QueueType
   {
      private readonly Uri _url;

      private Stub _downloadProgressChanged;

      private ImageSettings _downloadCompleted;

      public ConditionQueue(Uri keywordsList)
      {
         _url = keywordsList;
      }

      /// <summary>
      /// Progress event, raised with bytes received and total bytes to receive.
      /// </summary>
      public event Stub UpdateMemory
      {
         add {
            Stub stub;
            Stub database;

            // Compare-and-swap loop: build the combined delegate from a snapshot and publish it
            // only if the field still holds that snapshot, otherwise retry with the newer value,
            // so concurrent subscribers are not lost.
            for (stub = _downloadProgressChanged; true; stub = database) {
               database = stub;

               Stub stub2 = (Stub)Delegate.Combine(database, value);

               stub = Interlocked.CompareExchange(ref _downloadProgressChanged, stub2, database);

               if (stub != database) continue;
               break;
            }

         }
         remove {
            Stub stub;
            Stub stub2;

            for (stub = _downloadProgressChanged; true; stub = stub2) {
               stub2 = stub;

               Stub stub3 = (Stub)Delegate.Remove(stub2, value);

               stub = Interlocked.CompareExchange(ref _downloadProgressChanged, stub3, stub2);
               if (stub != stub2) continue;
               break;
            }
         }
      }

      /// <summary>
      /// Completion event, raised with no arguments once the download finishes.
      /// </summary>
      public event ImageSettings LoadPackage
      {
         add {
            ImageSettings imageSettings;
            ImageSettings database;

            for (imageSettings = _downloadCompleted; true; imageSettings = database) {
               database = imageSettings;

               ImageSettings imageSettings2 = (ImageSettings)Delegate.Combine(database, value);

               imageSettings = Interlocked.CompareExchange(ref _downloadCompleted, imageSettings2, database);

               if (imageSettings != database) continue;
               break;
            }
         }
         remove {
            ImageSettings imageSettings;
            ImageSettings imageSettings2;

            for (imageSettings = _downloadCompleted; true; imageSettings = imageSettings2) {
               imageSettings2 = imageSettings;

               ImageSettings imageSettings3 = (ImageSettings)Delegate.Remove(imageSettings2, value);

               imageSettings = Interlocked.CompareExchange(ref _downloadCompleted, imageSettings3, imageSettings2);

               if (imageSettings != imageSettings2) continue;
               break;
            }
         }
      }

      public async Task<System.IO.FileInfo> UncheckGroup(string keywordsList)
      {
         // The target path comes from ImageStream by a constant key.
         var pathHandle = ImageStream.ReduceMethod(119374);
         using (var client = new WebClient()) {
            client.DownloadFileCompleted += ClearOutline;
            client.DownloadProgressChanged += ClearTemplate;

            await client.DownloadFileTaskAsync(_url, pathHandle);

            return new System.IO.FileInfo(pathHandle);
         }
      }

      public Uri ReduceMethod => _url;

      private void ClearOutline(object keywordsList, AsyncCompletedEventArgs pathHandle)
      {
         // Copying the field to a local first means a concurrent unsubscribe cannot null it
         // between the check and the call.
         ImageSettings handler = _downloadCompleted;
         if (handler != null) {

            handler();
         }
      }

      private void ClearTemplate(object keywordsList, DownloadProgressChangedEventArgs pathHandle)
      {
         // The null-conditional invoke does the same on one line for the progress event.
         _downloadProgressChanged?.Invoke(pathHandle.BytesReceived, pathHandle.TotalBytesToReceive);
      }
   }
}
