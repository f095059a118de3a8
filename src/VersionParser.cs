/*
 * Declares an IRefreshable contract, a two-valued enum and a sentinel connection delegate. The
 * rest is static slots for an address enumerator, a dependency object, a screen response, a
 * Windows service controller and a registry key.
 */
namespace IxdaRex
{
	internal sealed class BitmapManagerDeviceStream
	{
		internal static System.Collections.Generic.IEnumerator<System.Net.IPAddress> Value;
	}

	internal sealed class DatabaseContextDeviceStream
	{
		internal static System.Windows.DependencyObject Value;
	}

	/// <summary>
	/// The underlying type is int, so the default value of this enum is First (0).
	/// </summary>
	public enum EmulatorTree
	{
		First = 0,
		Second = 1,
	}

	public delegate void SentinelConnectionChangedHandler(Seldevel.Controller.ISentinelConnectionChangedArgs args);

	internal sealed class AspectConverter
	{
		internal static ScreenService.IScreenResponse Value;
	}

	internal sealed class AspectSite
	{
		/// <summary>
		/// A ServiceController is IDisposable, and the status it reports is cached until Refresh is
		/// called on it.
		/// </summary>
		internal static System.ServiceProcess.ServiceController Value;
	}

	internal sealed class DirectorySet
	{
		/// <summary>
		/// A RegistryKey is IDisposable and keeps an open handle until it is closed or disposed.
		/// </summary>
		internal static Microsoft.Win32.RegistryKey Value;
	}

	internal sealed class DirectorySiteDeviceStream
	{
		internal static System.Collections.Generic.IEnumerator<string> Value;
	}

	public interface IRefreshable
	{
		void Refresh();
		void Refresh(bool force);
	}
}
