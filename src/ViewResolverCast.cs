namespace IxdaRex
{
    class ViewResolver
    {
        internal static Menu ReduceMethod(object keywordsList)
        {
            return keywordsList as Menu;
        }
    }
}
