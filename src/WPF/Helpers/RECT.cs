/*
 * Sequential-layout rectangle of four integer edges in left, top, right, bottom order, matching
 * the native rectangle structure for interop; the constructor takes them in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace IxdaRex.WPF.Helpers
{
   [StructLayout(LayoutKind.Sequential)]
   [Serializable]
   public struct RECT
   {
      public int Left;

      public int Top;

      public int Right;

      public int Bottom;

      public RECT(int keywordsList, int pathHandle, int userData, int versionLength)
      {
         Left = keywordsList;
         Top = pathHandle;
         Right = userData;
         Bottom = versionLength;
      }
   }
}
