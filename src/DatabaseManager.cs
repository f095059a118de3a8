/*
 * Keeps one shared IComment in a static field, null until assigned.
 */
using Seldevel.Model;

namespace IxdaRex;

internal sealed class DatabaseManager
{
  internal static IComment currentWrapper;
}
