/*
 * Allocates an object array of the given length with every slot null.
 */
namespace IxdaRex;

internal sealed class XmlFileContext
{
  internal static object[] ClearTextFile(int currentWrapper)
  {
    return new object[currentWrapper];
  }
}
