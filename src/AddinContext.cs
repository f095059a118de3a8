/*
 * Declares the iphlpapi.dll imports that fill a caller's byte buffer with the TCP or UDP endpoint
 * table. Each import takes a table-class value from the matching nested enum. Because SetLastError
 * is set, a caller can read the Win32 error code with Marshal.GetLastWin32Error after a call
 * fails.
 */
using System.Runtime.InteropServices;

namespace IxdaRex;

public static class AddinContext
{
  [DllImport("iphlpapi.dll", EntryPoint = "GetExtendedTcpTable", SetLastError = true)]
  public static extern int ClearTextFile(byte[] currentWrapper, out int handlerInitialized, bool userDataInitialized, int node, AddinContext.ProjectAttribute namesInstance, int activeName);

  [DllImport("iphlpapi.dll", EntryPoint = "GetExtendedUdpTable", SetLastError = true)]
  public static extern int CopyPciture(byte[] currentWrapper, out int handlerInitialized, bool userDataInitialized, int node, AddinContext.AssemblyCollection namesInstance, int activeName);

  /// <summary>
  /// Table-class values 0 to 2, passed to the UDP import (CopyPciture).
  /// </summary>
  public enum AssemblyCollection : int
  {
    currentWrapper = 0,
    handlerInitialized = 1,
    userDataInitialized = 2,
  }

  /// <summary>
  /// Table-class values 0 to 8, passed to the TCP import (ClearTextFile).
  /// </summary>
  public enum ProjectAttribute : int
  {
    currentWrapper = 0,
    handlerInitialized = 1,
    userDataInitialized = 2,
    node = 3,
    namesInstance = 4,
    activeName = 5,
    outputLength = 6,
    managerLength = 7,
    childValues = 8,
  }

}
