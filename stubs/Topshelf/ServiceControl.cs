// Stand-in for Topshelf (the served 3.1.4 does not run the service here: see the README): the service contract the host drives.
namespace Topshelf
{
    /// <summary>A service the host starts and stops.</summary>
    public interface ServiceControl
    {
        bool Start(HostControl hostControl);

        bool Stop(HostControl hostControl);
    }

    /// <summary>The host running a service, handed to its Start and Stop.</summary>
    public interface HostControl
    {
    }

    /// <summary>What HostFactory.Run returns; the process exit code is set to it.</summary>
    public enum TopshelfExitCode
    {
        Ok = 0,
        AbnormalExit = 1,
        ServiceControlRequestFailed = 2,
    }
}
