// Stand-in for the Windows Installer COM interop (msi.dll's type library, not served by any registry):
// the Installer object and its ProductInfo property as the program reads them. The object itself only
// exists where Windows Installer is registered (Type.GetTypeFromProgID("WindowsInstaller.Installer")).
namespace WindowsInstaller
{
    public interface Installer
    {
        /// <summary>ProductInfo[product code, property name]: a property of an installed product.</summary>
        ProductInfo ProductInfo { get; }
    }

    public interface ProductInfo
    {
        string this[string product, string attribute] { get; }
    }
}
