/*
 * Reports whether the driver named NDivert is installed, its file path and version when found, and
 * the status of its driver service, as a Markdown table. The driver lookup and the service status
 * are queried separately, so the service row is present whether or not the driver file was found.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public class NDivertDiagnostics : IDiagnostics
    {
        private readonly IDriverLookup _driverLookup;
        private readonly IServiceStatusReader _serviceStatusReader;
        public readonly string DriverName;

        public NDivertDiagnostics(IDriverLookup driverLookup, IServiceStatusReader serviceStatusReader)
        {
            _driverLookup = driverLookup;
            _serviceStatusReader = serviceStatusReader;
            DriverName = "NDivert";
        }

        public Task<IEnumerable<string>> Output()
        {
            var driverInfo = _driverLookup.GetDriverInfo(DriverName);

            // The path and version rows appear only when the lookup returns driver information;
            // the service status row is in both shapes.
            var rows = driverInfo == null
                ? new (string, object?)[]
                {
                    ("Driver installed", false),
                    ("Driver service status", GetServiceStatus()),
                }
                : new (string, object?)[]
                {
                    ("Driver installed", true),
                    ("Installed path", driverInfo.FilePath),
                    ("Installed version", driverInfo.FileVersion),
                    ("Driver service status", GetServiceStatus()),
                };

            return Task.FromResult<IEnumerable<string>>([rows.ToMarkdownTable()]);
        }

        private string GetServiceStatus()
        {
            // A null status from the reader is shown as "Not found".
            return _serviceStatusReader.GetDeviceDriverStatus(DriverName) ?? "Not found";
        }
    }
}
