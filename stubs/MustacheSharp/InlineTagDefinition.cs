// Stand-in for mustache-sharp (not served by any registry): a tag with no closing tag, e.g. {{#attach_data '{...}'}}.
namespace Mustache
{
    public abstract class InlineTagDefinition : TagDefinition
    {
        protected InlineTagDefinition(string tagName) : base(tagName)
        {
        }
    }
}
