/*
 * Keeps one shared LexicalScopeBase value that every caller reads and writes.
 */
using ActiproSoftware.Text.Lexing.Implementation;

namespace IxdaRex;

internal sealed class ComponentStreamStreamSettings
{
  internal static LexicalScopeBase currentWrapper;
}
