/*
 * Contract for installing a Firefox extension from a ResourceUri with integer progress reporting,
 * an optional fallback URI, and an ExitCode result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.Shared.Models;

#pragma warning disable CA1812

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions;

internal interface IFirefoxExtensionInstaller
{
    Task<ExitCode> Install(ResourceUri uri, IProgress<int> progress, ResourceUri? fallbackUri = null);
}
