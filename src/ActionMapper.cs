/*
 * Declares sealed holder classes, each keeping one process-wide value in a static Value field that
 * is null until assigned and keeps the last value written. It also declares a delegate that builds
 * meta settings for a packet generator.
 */
namespace IxdaRex
{
	internal sealed class BookmarkService
	{
		internal static WindowInfo Value;
	}

	/// <summary>
	/// Given a packet generator's info and its settings, an implementation returns the IMetaStuff
	/// object for that generator.
	/// </summary>
	public delegate Seldevel.Settings.IMetaStuff PacketGeneratorMetaFactory(Seldevel.PacketGenerator.PacketGenInfo info, Seldevel.PacketGenerator.IPacketGeneratorSettings genSettings);

	internal sealed class EmulatorFactoryDeviceStream
	{
		internal static Seldevel.PacketGenerator.PacketInformation[] Value;
	}

	internal sealed class CommandConverter
	{
		internal static MethodStack Value;
	}

	internal sealed class CommandQueue
	{
		internal static XmlFileDesigner Value;
	}

	internal sealed class Emulator
	{
		internal static MemoryLoader Value;
	}

	internal sealed class DockingPaneTokenDeviceStream
	{
		internal static ProjectConverter Value;
	}
}
