/*
 * Resolves a host name to its IP addresses through DNS; construction and disposal do nothing.
 */
using System;
using System.Net;

namespace IxdaRex
{
   internal class BitmapLayout : ProjectCollection, IDisposable
   {
      public BitmapLayout()
      {
      }

      public void Dispose()
      {
      }

      public IPAddress[] ReduceMethod(string keywordsList)
      {
         return Dns.GetHostAddresses(keywordsList);
      }
   }
}
