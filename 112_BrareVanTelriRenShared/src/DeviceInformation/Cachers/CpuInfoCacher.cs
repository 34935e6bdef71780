using System;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Cachers;

public class CpuInfoCacher : ICpuInfoCacher
{
    public CpuInfo PopulateCache() =>
        new(Environment.ProcessorCount, Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? string.Empty);
}
