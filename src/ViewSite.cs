/*
 * Writes formatted debug output only while the static queryPosition switch is on.
 */
namespace IxdaRex
{
    public static class ViewSite
    {
        public static bool queryPosition = false;

        public static void HideFile(string format, params object[] args)
        {
            // Formatting is skipped when the switch is off.
            if (queryPosition)
            {
                System.Diagnostics.Debug.WriteLine(string.Format(format, args));
            }
        }
    }
}
