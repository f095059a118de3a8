using System;

namespace IxdaRex
{
    /// <summary>
    /// The licence service's trial store: the stores of PageDictionary under the names the
    /// service uses.
    /// </summary>
    public class OptionsStack : PageDictionary
    {
        public void Add(ConfigList store)
        {
            DeleteBitmap(store);
        }

        public void SetTimes(DateTime expiry, DateTime install, DateTime lastRun)
        {
            GenerateWindow(expiry, install, lastRun);
        }
    }
}
