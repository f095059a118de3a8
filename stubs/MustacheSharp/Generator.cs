// Stand-in for mustache-sharp (not served by any registry): a compiled template, rendered against one object.
using System.Collections.Generic;
using System.IO;

namespace Mustache
{
    public sealed class Generator
    {
        private readonly List<FormatCompiler.Part> parts;

        internal Generator(List<FormatCompiler.Part> parts)
        {
            this.parts = parts;
        }

        public string Render(object source)
        {
            var scope = new Scope(source);
            var writer = new StringWriter();
            foreach (var part in parts)
            {
                if (part.Tag != null)
                    part.Tag.GetText(writer, part.Arguments, scope);
                else if (part.Key != null)
                    writer.Write(scope.Find(part.Key));
                else
                    writer.Write(part.Text);
            }
            return writer.ToString();
        }
    }
}
