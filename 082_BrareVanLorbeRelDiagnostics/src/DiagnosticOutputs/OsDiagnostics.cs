/*
 * Builds the operating-system section of the diagnostics as three Markdown parts. The first is a
 * system information table from the OS info retriever, RAM counters and .NET versions. The second
 * is a per-drive disk space list. The third is a table of the default text encoding's properties,
 * read through an in-process PowerShell session, together with the culture settings and the
 * registry-based language for non-Unicode programs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Text;
using System.Threading.Tasks;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal.Native;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public class OsDiagnostics : IDiagnostics
    {
        /// <summary>
        /// These property names are read from the PowerShell encoding object, and each becomes a
        /// table row in this order.
        /// </summary>
        private static readonly string[] _encodingProperties =
        [
            "IsSingleByte",
            "BodyName",
            "EncodingName",
            "HeaderName",
            "WebName",
            "WindowsCodePage",
            "EncoderFallback",
            "DecoderFallback",
            "CodePage",
        ];

        private readonly IRegistryManager _registryManager;
        private readonly IOsInfoRetriever _osInfoRetriever;

        public OsDiagnostics(IRegistryManager registryManager, IOsInfoRetriever osInfoRetriever)
        {
            _registryManager = registryManager;
            _osInfoRetriever = osInfoRetriever;
        }

        public Task<IEnumerable<string>> Output()
            => Task.FromResult<IEnumerable<string>>(
                [
                    BuildSystemInfoTable(),
                    BuildDiskSpaceList().ToMarkdownSection("Disk space"),
                    BuildEncodingAndLocaleTable().ToMarkdownSection("Text encoding, culture and locale"),
                ]);

        /// <summary>
        /// The bool results of the Try calls are ignored, so each row shows whatever its out value
        /// holds, whether or not the lookup succeeded.
        /// </summary>
        private string BuildSystemInfoTable()
        {
            _osInfoRetriever.TryGetOsName(out var name);
            _osInfoRetriever.TryGetOsEdition(out var edition);
            _osInfoRetriever.TryGetOsVersion(out var version);
            _osInfoRetriever.TryGetOsBuildNumber(out var build);
            _osInfoRetriever.TryGetSystemManufacturer(out var manufacturer);
            _osInfoRetriever.TryGetSystemProductName(out var product);
            _osInfoRetriever.TryGetMachineGuid(out var guid);
            _osInfoRetriever.TryGetSecureBootStatus(out var secureBoot);
            _osInfoRetriever.TryGetInstalledNetFrameworkVersion(out var netFrameworkVersion);
            _osInfoRetriever.TryGetInstalledDotNetRuntimeVersions(out var dotNetVersions);

            return new (string, object?)[]
            {
                ("OS name", name),
                ("OS edition", edition),
                ("OS version", version),
                ("OS build number", build),
                ("OS architecture", _osInfoRetriever.GetArchitecture()),
                ("System manufacturer", manufacturer),
                ("System product name", product),
                ("RAM used (available/total MB)", GetRamUsage()),
                ("Machine GUID", guid),
                ("Secure boot enabled", secureBoot),
                (".NET Framework version", netFrameworkVersion),
                ("Installed .NET versions", FormatDotNetVersions(dotNetVersions)),
            }.ToMarkdownTable();
        }

        /// <summary>
        /// A drive that is not ready, such as an empty removable drive, gets only its name and
        /// type. Reading its label, format or sizes would throw IOException.
        /// </summary>
        private static string BuildDiskSpaceList()
        {
            var sb = new StringBuilder();
            foreach (var drive in DriveInfo.GetDrives())
            {
                sb.AppendLine($"- `{drive.Name}` ({drive.DriveType})");
                if (!drive.IsReady)
                {
                    continue;
                }
                sb.AppendLine($"  - {drive.VolumeLabel.ToKeyValueLine("Volume label")}")
                    .AppendLine($"  - File system: {drive.DriveFormat}")
                    .AppendLine($"  - Available space: {drive.AvailableFreeSpace.ToReadableFileSize()}")
                    .AppendLine($"  - Total free space: {drive.TotalFreeSpace.ToReadableFileSize()}")
                    .AppendLine($"  - Total size: {drive.TotalSize.ToReadableFileSize()}");
            }
            return sb.ToString();
        }

        private string BuildEncodingAndLocaleTable()
        {
            var encodingEntries = GetEncodingEntries();

            // When the PowerShell call returns nothing, the encoding rows are empty and the table
            // holds only the four culture rows.
            return encodingEntries
                .Concat([
                    ("Installed language", CultureInfo.InstalledUICulture.Name),
                    ("Current UI language", CultureInfo.CurrentUICulture.Name),
                    ("Current language", CultureInfo.CurrentCulture.Name),
                    ("Language for non-Unicode programs", GetNonUnicodeAppsLanguage()),])
                .ToMarkdownTable();
        }

        /// <summary>
        /// The encoding comes from a PowerShell script result rather than from this process's
        /// Encoding.Default. A property the object lacks gives a null value instead of an
        /// exception.
        /// </summary>
        private static (string property, object? value)[] GetEncodingEntries()
        {
            using var powershell = PowerShell.Create();
            powershell.AddScript("[System.Text.Encoding]::Default");
            var encoding = powershell.Invoke().FirstOrDefault();

            return encoding != null
                ? _encodingProperties
                    .Select(property => (property, value: (object?)encoding.Properties[property]?.Value))
                    .ToArray()
                : [];
        }

        /// <summary>
        /// Formats as available/total, matching the row label. For example, 6144 MiB free of 16384
        /// MiB gives "6144/16384".
        /// </summary>
        private static string GetRamUsage() =>
            $"{PerformanceInfo.GetPhysicalAvailableMemoryInMiB()}/{PerformanceInfo.GetTotalMemoryInMiB()}";

        /// <summary>
        /// The input is a comma-separated list: "6.0.25, 8.0.1" becomes two lines. Input with only
        /// separators or blanks gives null.
        /// </summary>
        private static string? FormatDotNetVersions(string versions)
        {
            var parts = versions.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return parts.Length != 0 ? string.Join(Environment.NewLine, parts) : null;
        }

        private string? GetNonUnicodeAppsLanguage()
        {
            object? languageValue = _registryManager.GetLocalMachineRegistryValue("SYSTEM\\CurrentControlSet\\Control\\Nls\\Language", "Default");
            // The Default value is the system locale's hex language id used for non-Unicode
            // programs, e.g. "0409" parses to 1033.
            if (languageValue != null && int.TryParse(languageValue.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var lcid))
            {
                return new CultureInfo(lcid).DisplayName;
            }
            return null;
        }
    }
}
