/*
 * Reports whether an exception is a TException, or whether any exception reached by repeatedly
 * following PackageEventArgs.ClearTextFile from it is one.
 */
using System;

namespace IxdaRex
{
  public static class BookmarkType
  {
    public static bool ClearTextFile<TException>(this Exception exception) where TException : Exception
    {
      if (exception is TException)
        return true;
      // Recursion stops when the next link is null, so a chain with no match returns false.
      if (PackageEventArgs.ClearTextFile(exception) != null)
        return PackageEventArgs.ClearTextFile(exception).ClearTextFile<TException>();
      return false;
    }
  }
}
