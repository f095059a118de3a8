/*
 * Resets the caller's ConfiguredTaskAwaiter over an IPAddress array in place through ref by
 * assigning its default value, so the variable no longer refers to its task.
 */
using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex;

internal sealed class ToolbarCollectionStreamSettings
{
  internal static void ClearTextFile(ref ConfiguredTaskAwaitable<IPAddress[]>.ConfiguredTaskAwaiter currentWrapper)
  {
    currentWrapper = default(ConfiguredTaskAwaitable<IPAddress[]>.ConfiguredTaskAwaiter);
  }
}
