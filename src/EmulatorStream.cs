/*
 * Plain holder of three public fields, with no behaviour.
 */
namespace IxdaRex
{
    public class EmulatorStream
    {
        public string keywordsList;
        public AssistantDictionary vx;
        public bool vy;
    }
}
