/*
 * Holds the current web server settings in one field, which Update replaces as a whole while the
 * host runs.
 */
using Seldevel.Settings.Server;

namespace IxdaRex {
    class WebServerSettingsProvider {
        WebServerSettings settings;

        public WebServerSettingsProvider(WebServerSettings settings) {
            this.settings = settings;
        }

        public WebServerSettings Settings => settings;
        public void Update(WebServerSettings settings) {
            this.settings = settings;
        }
    }
}
