using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IFirefoxManager
{
    Task Handle(RestartFirefox notification, CancellationToken cancellationToken);
    void Dispose();
}
