using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public interface IFileProtectionManager
{
    Task<bool> SetMalwareScanner( bool enable, ThreatProtectionFeatureTrigger callerOrigin);
    Task<bool> SetCloudBasedThreatProtection(bool enable);
    Task<bool> IsStarted();
}
