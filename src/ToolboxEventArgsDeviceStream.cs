namespace IxdaRex
{
    class ToolboxEventArgsDeviceStream
    {
        internal static nuint ReduceMethod(SolutionProvider.BuilderService[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
