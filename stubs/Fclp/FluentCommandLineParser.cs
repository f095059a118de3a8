// Stand-in for FluentCommandLineParser (Fclp, not served by any registry here). Options start with
// /, - or --; a value follows after ':' or '=' or as the next arguments that start with neither.
// A list property takes every value given, repeated options included; an enum takes its member name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

using Fclp.Internals;

namespace Fclp
{
    public class FluentCommandLineParser<TBuildType> where TBuildType : new()
    {
        private readonly List<Option> options = new List<Option>();
        private HelpOption help;

        public FluentCommandLineParser()
        {
            Object = new TBuildType();
        }

        public bool IsCaseSensitive { get; set; } = true;

        public TBuildType Object { get; }

        public ICommandLineOptionBuilderFluent<TProperty> Setup<TProperty>(Expression<Func<TBuildType, TProperty>> propertyPicker)
        {
            var property = (PropertyInfo)((MemberExpression)propertyPicker.Body).Member;
            var option = new Option<TProperty>(property);
            options.Add(option);
            return option;
        }

        public IHelpCommandLineOptionFluent SetupHelp(params string[] helpArgs)
        {
            help = new HelpOption(helpArgs.Select(StripPrefix).ToArray());
            return help;
        }

        public ICommandLineParserResult Parse(string[] args)
        {
            var result = new ParserResult();
            var comparison = IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var values = new Dictionary<Option, List<string>>();
            Option current = null;

            foreach (var arg in args ?? new string[0])
            {
                if (!IsOptionToken(arg))
                {
                    if (current != null)
                        values[current].Add(arg);
                    else
                        result.Errors.Add("Unexpected value: " + arg);
                    continue;
                }

                var name = StripPrefix(arg);
                string inlineValue = null;
                var separator = name.IndexOfAny(new[] { ':', '=' });
                if (separator > 0)
                {
                    inlineValue = name.Substring(separator + 1);
                    name = name.Substring(0, separator);
                }

                if (help != null && help.Names.Any(n => string.Equals(n, name, comparison)))
                {
                    result.HelpCalled = true;
                    current = null;
                    continue;
                }

                current = options.FirstOrDefault(o => string.Equals(o.LongName, name, comparison));
                if (current == null)
                {
                    result.Errors.Add("Unknown option: " + arg);
                    continue;
                }
                if (!values.ContainsKey(current))
                    values[current] = new List<string>();
                if (inlineValue != null)
                    values[current].Add(inlineValue);
            }

            foreach (var pair in values)
            {
                var error = pair.Key.Bind(Object, pair.Value);
                if (error != null)
                    result.Errors.Add(error);
            }

            if (result.HelpCalled && help.ShowHelp != null)
            {
                var text = new StringBuilder();
                if (help.Header != null)
                    text.AppendLine(help.Header);
                text.Append((help.Formatter ?? new PlainFormatter()).Format(options));
                help.ShowHelp(text.ToString());
            }

            return result;
        }

        private static bool IsOptionToken(string arg)
        {
            return arg.Length > 1 && (arg[0] == '/' || arg[0] == '-');
        }

        private static string StripPrefix(string arg)
        {
            if (arg.StartsWith("--"))
                return arg.Substring(2);
            return arg.TrimStart('/', '-');
        }

        private abstract class Option : ICommandLineOption
        {
            public string ShortName { get; protected set; }

            public string LongName { get; protected set; }

            public string Description { get; protected set; }

            /// <summary>Sets the property from the values given; returns an error line or null.</summary>
            public abstract string Bind(object target, List<string> values);
        }

        private sealed class Option<TProperty> : Option, ICommandLineOptionBuilderFluent<TProperty>, ICommandLineOptionFluent<TProperty>
        {
            private readonly PropertyInfo property;

            public Option(PropertyInfo property)
            {
                this.property = property;
            }

            public ICommandLineOptionFluent<TProperty> As(string longName)
            {
                LongName = longName;
                return this;
            }

            public ICommandLineOptionFluent<TProperty> WithDescription(string description)
            {
                Description = description;
                return this;
            }

            public override string Bind(object target, List<string> values)
            {
                var type = typeof(TProperty);
                try
                {
                    if (type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type) && type.IsGenericType)
                    {
                        var itemType = type.GetGenericArguments()[0];
                        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                        foreach (var value in values)
                            list.Add(Convert(itemType, value));
                        property.SetValue(target, list);
                        return null;
                    }

                    if (values.Count == 0)
                    {
                        if (type == typeof(bool))
                        {
                            property.SetValue(target, true);
                            return null;
                        }
                        return "No value given for option " + LongName;
                    }
                    property.SetValue(target, Convert(type, values[0]));
                    return null;
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
                {
                    return $"Invalid value for option {LongName}: {string.Join(" ", values)}";
                }
            }

            private static object Convert(Type type, string value)
            {
                if (type.IsEnum)
                    return Enum.Parse(type, value, true);
                if (type == typeof(bool))
                    return bool.Parse(value);
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private sealed class HelpOption : IHelpCommandLineOptionFluent
        {
            public HelpOption(string[] names)
            {
                Names = names;
            }

            public string[] Names { get; }

            public Action<string> ShowHelp { get; private set; }

            public string Header { get; private set; }

            public ICommandLineOptionFormatter Formatter { get; private set; }

            public IHelpCommandLineOptionFluent Callback(Action<string> showHelp)
            {
                ShowHelp = showHelp;
                return this;
            }

            public IHelpCommandLineOptionFluent WithHeader(string header)
            {
                Header = header;
                return this;
            }

            public IHelpCommandLineOptionFluent WithCustomFormatter(ICommandLineOptionFormatter formatter)
            {
                Formatter = formatter;
                return this;
            }
        }

        private sealed class PlainFormatter : ICommandLineOptionFormatter
        {
            public string Format(IEnumerable<ICommandLineOption> options)
            {
                return string.Join(Environment.NewLine, options.Select(o => $"/{o.LongName}\t{o.Description}"));
            }
        }

        private sealed class ParserResult : ICommandLineParserResult
        {
            public List<string> Errors { get; } = new List<string>();

            public bool HasErrors => Errors.Count > 0;

            public string ErrorText => string.Join(Environment.NewLine, Errors);

            public bool HelpCalled { get; set; }
        }
    }
}
