namespace IxdaRex
{
    class ViewManager
    {
        internal static bool ReduceMethod(AddinFactory keywordsList, AddinFactory pathHandle)
        {
            return AddinFactory.LoadPackage(keywordsList, pathHandle);
        }
    }
}
