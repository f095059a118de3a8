/*
 * Resets the caller's TaskAwaiter over a sequence of RegistryEventArgs in place through ref by
 * assigning its default value, so it no longer refers to its task.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxdaRex;

internal sealed class XmlFileSerializerStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<IEnumerable<RegistryEventArgs>> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<IEnumerable<RegistryEventArgs>>);
  }
}
