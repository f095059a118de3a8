/*
 * Casts an object to MenuItemList and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class TextFileList
{
  internal static MenuItemList ClearTextFile(object currentWrapper)
  {
    return (MenuItemList)currentWrapper;
  }
}
