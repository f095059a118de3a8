/*
 * Loads the native libuv library once, from a subfolder of the entry assembly's folder chosen by
 * process bitness, and exposes a check that triggers that load.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

namespace IxdaRex
{
   public static class AspectTree
   {
      [DllImport("Kernel32.dll")]
      private static extern IntPtr LoadLibrary(string keywordsList);

      /// <summary>
      /// Lazy runs this lambda once, on the first read of Value, and that result is cached.
      /// </summary>
      private static Lazy<bool> libuvLoaded = new Lazy<bool>(() => {
         const string pathHandle = "libuv.dll";

         string userData = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

         string versionLength;

         if (!Environment.Is64BitProcess) {

            versionLength = ImageStream.ReduceMethod(175863);
         }
         else {

            versionLength = ImageStream.ReduceMethod(175870);
         }

         string databaseState = versionLength;
         // The path is the entry folder, then the bitness subfolder, then the library file name.
         string path = Path.Combine(userData, databaseState, pathHandle);
         IntPtr libraryHandle = LoadLibrary(path);

         return true;
      }
      );

      public static void UncheckGroup()
      {
         if (!libuvLoaded.Value) {
            throw new Exception(ImageStream.ReduceMethod(119106));
         }
      }
   }

}
