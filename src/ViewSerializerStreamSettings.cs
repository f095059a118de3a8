/*
 * Casts an object to ComponentSet and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class ViewSerializerStreamSettings
{
  internal static ComponentSet ClearTextFile(object currentWrapper)
  {
    return (ComponentSet)currentWrapper;
  }
}
