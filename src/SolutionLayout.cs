/*
 * Allocates a DateTime array of the given length; zero gives an empty array.
 */
using System;

namespace IxdaRex;

internal sealed class SolutionLayout
{
  internal static DateTime[] ClearTextFile(int currentWrapper)
  {
    return new DateTime[currentWrapper];
  }
}
