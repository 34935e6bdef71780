/*
 * Immutable request carrying a download address, target directory and progress sink.
 */
using System;
using BrareVan.TelriRen.Shared.Http;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;

internal sealed record DownloadRequestWithProgress(ResourceUri DownloadUri, string SaveDirectory, IProgress<int> Progress);
