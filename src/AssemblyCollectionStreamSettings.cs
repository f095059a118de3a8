/*
 * Keeps one shared ResourceDictionary value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class AssemblyCollectionStreamSettings
{
  internal static ResourceDictionary currentWrapper;
}
