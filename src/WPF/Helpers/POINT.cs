/*
 * Sequential-layout pair of integer coordinates, matching the native point structure for interop.
 */
using System;
using System.Runtime.InteropServices;

namespace IxdaRex.WPF.Helpers
{
   [StructLayout(LayoutKind.Sequential)]
   [Serializable]
   public struct POINT
   {
      public int X;

      public int Y;

      public POINT(int keywordsList, int pathHandle)
      {
         X = keywordsList;
         Y = pathHandle;
      }
   }
}
