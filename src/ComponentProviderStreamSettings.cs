/*
 * Keeps one shared FieldInfo array in a static field, null until assigned.
 */
using System.Reflection;

namespace IxdaRex;

internal sealed class ComponentProviderStreamSettings
{
  internal static FieldInfo[] currentWrapper;
}
