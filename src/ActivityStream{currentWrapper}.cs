/*
 * Runs caller-supplied callbacks against a connection type that must implement IDbConnection, so
 * callers never hold the connection themselves. The Func overloads hand the callback's result back
 * to the caller, and the Action overloads return nothing.
 */
using System;
using System.Data;

namespace IxdaRex;

public interface ActivityStream<currentWrapper> where currentWrapper : IDbConnection
{
  void ClearTextFile(Action<currentWrapper> p0);
  void CopyPciture(Action<currentWrapper> p0);
  T0 CopyPciture<T0>(Func<currentWrapper, T0> p0);
  T0 PrintBitmap<T0>(Func<currentWrapper, T0> p0);
  void PrintBitmap(Action<currentWrapper> p0);
}
