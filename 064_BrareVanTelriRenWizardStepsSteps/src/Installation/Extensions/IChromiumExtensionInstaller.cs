/*
 * Contract for installing a browser extension by key into Edge or Chrome, each returning an
 * ExitCode.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Models;

#pragma warning disable CA1812

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions;

internal interface IChromiumExtensionInstaller
{
    Task<ExitCode> InstallForEdge(string key);
    Task<ExitCode> InstallForChrome(string key);
}
