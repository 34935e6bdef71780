using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

public interface IInternetConnectionCheck
{
    Task<bool> IsOnline(CancellationToken ct = default);
}
