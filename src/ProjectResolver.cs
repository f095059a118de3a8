/*
 * Casts an object to TemplateAttribute, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class ProjectResolver
    {
        internal static TemplateAttribute ReduceMethod(object keywordsList)
        {
            return (TemplateAttribute)keywordsList;
        }
    }
}
