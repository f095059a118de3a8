// Stand-in for Topshelf (the served 3.1.4 does not run the service here: see the README): what a configure callback sets.
using System;

namespace Topshelf.HostConfigurators
{
    public interface HostConfigurator
    {
        /// <summary>Reads the verb and the registered -name:value definitions from the process command line.</summary>
        void ApplyCommandLine();

        void AddCommandLineDefinition(string name, Action<string> callback);

        void SetDescription(string description);

        void SetDisplayName(string name);

        void SetServiceName(string name);
    }
}
