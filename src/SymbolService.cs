/*
 * Casts an object to FunctionDesigner and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class SymbolService
{
  internal static FunctionDesigner ClearTextFile(object currentWrapper)
  {
    return (FunctionDesigner)currentWrapper;
  }
}
