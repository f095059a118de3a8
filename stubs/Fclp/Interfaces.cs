// Stand-in for FluentCommandLineParser (Fclp, not served by any registry here): the fluent setup
// interfaces, the parse result and the help formatter contract.
using System;
using System.Collections.Generic;

using Fclp.Internals;

namespace Fclp
{
    public interface ICommandLineOptionBuilderFluent<TProperty>
    {
        /// <summary>Names the option: it is then given as /name, -name or --name.</summary>
        ICommandLineOptionFluent<TProperty> As(string longName);
    }

    public interface ICommandLineOptionFluent<TProperty>
    {
        ICommandLineOptionFluent<TProperty> WithDescription(string description);
    }

    public interface IHelpCommandLineOptionFluent
    {
        /// <summary>Called with the help text when one of the help names is given.</summary>
        IHelpCommandLineOptionFluent Callback(Action<string> showHelp);

        IHelpCommandLineOptionFluent WithHeader(string header);

        IHelpCommandLineOptionFluent WithCustomFormatter(ICommandLineOptionFormatter formatter);
    }

    public interface ICommandLineOptionFormatter
    {
        string Format(IEnumerable<ICommandLineOption> options);
    }

    public interface ICommandLineParserResult
    {
        bool HasErrors { get; }

        /// <summary>One line an argument that could not be used.</summary>
        string ErrorText { get; }

        bool HelpCalled { get; }
    }
}

namespace Fclp.Internals
{
    public interface ICommandLineOption
    {
        string ShortName { get; }

        string LongName { get; }

        string Description { get; }
    }
}
