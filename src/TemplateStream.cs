/*
 * Returns an AngleSharp IElement array's length as nuint; an empty array gives 0.
 */
using AngleSharp.Dom;

namespace IxdaRex;

internal sealed class TemplateStream
{
  internal static nuint ClearTextFile(IElement[] currentWrapper)
  {
    return (nuint)currentWrapper.Length;
  }
}
