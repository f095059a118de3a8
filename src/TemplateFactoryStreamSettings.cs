/*
 * Converts an object to WebException with as, giving null on any mismatch.
 */
using System.Net;

namespace IxdaRex;

internal sealed class TemplateFactoryStreamSettings
{
  internal static WebException ClearTextFile(object currentWrapper)
  {
    return currentWrapper as WebException;
  }
}
