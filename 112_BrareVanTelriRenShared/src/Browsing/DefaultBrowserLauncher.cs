/*
 * Opens a URL in the default browser by passing it unchanged to IProcessLauncher.LaunchBrowser, so
 * callers depend only on this narrow interface.
 */
using BrareVan.TelriRen.Shared.Process;
using Process = System.Diagnostics.Process;

namespace BrareVan.TelriRen.Shared.Browsing
{
    public class DefaultBrowserLauncher : IDefaultBrowserLauncher
    {
        private readonly IProcessLauncher _processLauncher;

        public DefaultBrowserLauncher(IProcessLauncher processLauncher)
        {
            _processLauncher = processLauncher;
        }
        
        public void LaunchUrl(string url)
        {
            _processLauncher.LaunchBrowser(url);
        }
    }
}
