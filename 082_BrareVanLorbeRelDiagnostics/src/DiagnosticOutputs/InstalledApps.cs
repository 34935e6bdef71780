/*
 * Gathers installed application names from the registry, WMIC and MSI retrievers into one shared
 * list. The list is rendered as a single sorted, de-duplicated Markdown bullet list, or as an
 * italic notice when it is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public class InstalledApps : IDiagnostics
    {
        private readonly IInstalledAppsRetriever _installedAppsRetriever;

        public InstalledApps(IInstalledAppsRetriever installedAppsRetriever)
        {
            _installedAppsRetriever = installedAppsRetriever;
        }

        public Task<IEnumerable<string>> Output()
        {
            var apps = new List<string>();

            // All three retrievers append to the same list, so an application reported by several
            // sources appears more than once here until the Distinct step.
            _installedAppsRetriever.AddAppsFromRegistry(apps);
            _installedAppsRetriever.AddAppsFromWmic(apps);
            _installedAppsRetriever.AddAppsFromMsi(apps);

            // Order uses the default string comparer, so the bullet order follows that comparison
            // rather than the order of the sources.
            var distinctApps = apps.Distinct().Order().ToArray();

            IEnumerable<string> output = distinctApps is { Length: 0 }
                ? ["No applications found".ToMarkdownItalic()]
                : [distinctApps.ToMarkdownBulletList()];

            return Task.FromResult(output);
        }
    }
}
