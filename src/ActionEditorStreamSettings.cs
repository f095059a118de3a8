/*
 * Keeps one shared Task<bool> in a static field, null until assigned.
 */
using System.Threading.Tasks;

namespace IxdaRex;

internal sealed class ActionEditorStreamSettings
{
  internal static Task<bool> currentWrapper;
}
