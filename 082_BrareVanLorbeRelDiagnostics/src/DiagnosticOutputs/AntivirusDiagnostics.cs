/*
 * Reports the antivirus products registered with Windows Security Center as Markdown. Output
 * queries WMI's SecurityCenter2 namespace on the local machine and collects each product's
 * displayName. It then removes duplicates and sorts the names, returning one bullet list, or one
 * italic line when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

public class AntivirusDiagnostics : IDiagnostics
{
    public Task<IEnumerable<string>> Output()
    {
        var allInstalledAntivirusSoftware = GetInstalledAntivirusSoftwareFromWmic().Distinct().Order().ToArray();
        IEnumerable<string> output = allInstalledAntivirusSoftware is [] ? [("No antivirus software found".ToMarkdownItalic()!)] : [allInstalledAntivirusSoftware.ToMarkdownBulletList()];

        return Task.FromResult(output);
    }

    private static List<string> GetInstalledAntivirusSoftwareFromWmic()
    {
        using ManagementObjectSearcher objectSearcher = new($@"\\{Environment.MachineName}\root\SecurityCenter2", "SELECT * FROM AntivirusProduct");
        return Enumerate(objectSearcher).ToList();
    }

    private static IEnumerable<string> Enumerate(ManagementObjectSearcher objectSearcher)
    {
        foreach (ManagementObject queryObj in objectSearcher.Get().Cast<ManagementObject>()) {
            // Products whose displayName is missing or not a string are skipped instead of causing
            // a failure.
            if (queryObj["displayName"] is string name) {
                yield return name;
            }
        }
    }
}
