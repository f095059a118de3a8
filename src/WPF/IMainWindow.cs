/*
 * Main window contract with one call that shows the session browser.
 */
namespace IxdaRex.WPF
{
    public interface IMainWindow
    {
        void ShowSessionBrowser();
    }
}
