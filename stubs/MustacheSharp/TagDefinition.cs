// Stand-in for mustache-sharp (not served by any registry): a tag that a template calls as {{#name 'arg' ...}}.
using System.Collections.Generic;
using System.IO;

namespace Mustache
{
    public abstract class TagDefinition
    {
        protected TagDefinition(string tagName)
        {
            Name = tagName;
        }

        public string Name { get; }

        internal IEnumerable<TagParameter> Parameters => GetParameters();

        protected virtual IEnumerable<TagParameter> GetParameters()
        {
            return new TagParameter[0];
        }

        public virtual void GetText(TextWriter writer, Dictionary<string, object> arguments, Scope context)
        {
        }
    }
}
