/*
 * Keeps one shared EditorSettings value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class AssistantConverterStreamSettings
{
  internal static EditorSettings currentWrapper;
}
