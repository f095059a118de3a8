/*
 * Resets the caller's TaskAwaiter<IMagnetoConnectionInfo> in place through ref by assigning its
 * default value, so it no longer refers to its task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex;

internal sealed class TextFileLayoutStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<IMagnetoConnectionInfo> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<IMagnetoConnectionInfo>);
  }
}
