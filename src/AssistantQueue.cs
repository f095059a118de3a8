namespace IxdaRex;

public interface AssistantQueue
{
  /// <summary>
  /// Returns the width of the text in the column.
  /// </summary>
  float ClearTextFile(MethodStack currentWrapper, string handlerInitialized);
}
