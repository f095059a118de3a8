/*
 * Casts an object to TemplateDesigner; an object of any other type raises InvalidCastException.
 */
namespace IxdaRex
{
    sealed class DriveLayout
    {
        internal static TemplateDesigner ReduceMethod (object keywordsList)
        {
            return (TemplateDesigner)keywordsList;
        }
    }
}
