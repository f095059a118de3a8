// Stand-in for mustache-sharp (not served by any registry). Compiles the subset the alert templates use: text,
// {{Dotted.Key}} placeholders, and registered inline tags {{#name 'argument' ...}} whose arguments are quoted
// strings, matched to the tag's parameters in order (a missing optional one takes its default).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mustache
{
    public sealed class FormatCompiler
    {
        private readonly Dictionary<string, TagDefinition> tags = new Dictionary<string, TagDefinition>();

        internal sealed class Part
        {
            public string Text;
            public string Key;
            public TagDefinition Tag;
            public Dictionary<string, object> Arguments;
        }

        public void RegisterTag(TagDefinition definition, bool isTopLevel)
        {
            if (definition == null)
                throw new ArgumentNullException(nameof(definition));
            tags[definition.Name] = definition;
        }

        public Generator Compile(string format)
        {
            var parts = new List<Part>();
            int position = 0;
            while (position < format.Length)
            {
                int open = format.IndexOf("{{", position, StringComparison.Ordinal);
                if (open < 0)
                {
                    parts.Add(new Part { Text = format.Substring(position) });
                    break;
                }
                if (open > position)
                    parts.Add(new Part { Text = format.Substring(position, open - position) });
                int close = FindClose(format, open + 2);
                if (close < 0)
                    throw new FormatException(string.Format("An unclosed tag starts at position {0}.", open));
                parts.Add(CompileTag(format.Substring(open + 2, close - open - 2).Trim(), open));
                position = close + 2;
            }
            return new Generator(parts);
        }

        // The closing braces of a tag, skipping any inside a quoted argument.
        private static int FindClose(string format, int start)
        {
            char quote = '\0';
            for (int i = start; i < format.Length - 1; i++)
            {
                char c = format[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                    quote = c;
                else if (c == '}' && format[i + 1] == '}')
                    return i;
            }
            return -1;
        }

        private Part CompileTag(string body, int position)
        {
            if (!body.StartsWith("#"))
            {
                if (body.Length == 0 || body.Any(char.IsWhiteSpace))
                    throw new FormatException(string.Format("The tag at position {0} is not a key: {{{{{1}}}}}.", position, body));
                return new Part { Key = body };
            }
            int nameEnd = 1;
            while (nameEnd < body.Length && !char.IsWhiteSpace(body[nameEnd]))
                nameEnd++;
            string name = body.Substring(1, nameEnd - 1);
            if (!tags.TryGetValue(name, out var tag))
                throw new FormatException(string.Format("Encountered an unknown tag \"{0}\" at position {1}.", name, position));
            var values = ParseArguments(body.Substring(nameEnd), name);
            var parameters = tag.Parameters.ToList();
            if (values.Count > parameters.Count)
                throw new FormatException(string.Format("The tag \"{0}\" takes {1} argument(s).", name, parameters.Count));
            var arguments = new Dictionary<string, object>();
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i < values.Count)
                    arguments[parameters[i].Name] = values[i];
                else if (parameters[i].IsRequired)
                    throw new FormatException(string.Format("The tag \"{0}\" needs its argument \"{1}\".", name, parameters[i].Name));
                else
                    arguments[parameters[i].Name] = parameters[i].DefaultValue;
            }
            return new Part { Tag = tag, Arguments = arguments };
        }

        private static List<string> ParseArguments(string text, string name)
        {
            var values = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }
                char quote = text[i];
                if (quote != '\'' && quote != '"')
                    throw new FormatException(string.Format("The arguments of the tag \"{0}\" must be quoted strings.", name));
                int end = text.IndexOf(quote, i + 1);
                if (end < 0)
                    throw new FormatException(string.Format("An argument of the tag \"{0}\" is not closed.", name));
                values.Add(text.Substring(i + 1, end - i - 1));
                i = end + 1;
            }
            return values;
        }
    }
}
