// Stand-in for mustache-sharp (not served by any registry): a named argument of a tag.
namespace Mustache
{
    public class TagParameter
    {
        public TagParameter(string parameterName)
        {
            Name = parameterName;
        }

        public string Name { get; }

        public bool IsRequired { get; set; }

        public object DefaultValue { get; set; }
    }
}
