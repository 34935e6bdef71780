/*
 * Download request that also carries a pausable gate.
 */
using System;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;

internal sealed record PausableDownloadRequestWithProgress(ResourceUri DownloadUri, string SaveDirectory, IPausable Pausable, IProgress<int> Progress)
{
    /// <summary>
    /// Redeclared with a setter, so unlike the other members it can change after construction.
    /// </summary>
    public string SaveDirectory { get; set; } = SaveDirectory;
}
