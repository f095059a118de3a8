namespace IxdaRex;

public interface AssistantQueue
{
  /// <summary>
  /// Returns a float computed from the dictionary and the string key.
  /// </summary>
  float ClearTextFile(ControlDictionary currentWrapper, string handlerInitialized);
}
