/*
 * Downloads the template text for the given flags through IFileDownloader, from the address
 * TemplateUriProvider picks. It is the innermost source of the downloaded-template chain. It runs
 * only when the stored file is missing or an update runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;

internal sealed class RemoteOpenVpnConfigTemplate : IOpenVpnConfigTemplate
{
    private readonly IFileDownloader _downloader;
    private readonly OpenVpnConfigFlags _flags;

    public RemoteOpenVpnConfigTemplate(IFileDownloader downloader, OpenVpnConfigFlags flags)
    {
        _downloader = downloader;
        _flags = flags;
    }

    public async Task<string> Read()
    {
        try
        {
            using CancellationTokenSource cancellationSource = new(TimeSpan.FromMinutes(1));
            return await _downloader.GetFileContentAsync(TemplateUriProvider.Value(_flags), cancellationSource.Token);
        }
        catch (Exception ex) when (CommonExceptionsHelper.IsApiCommunicationException(ex))
        {
            throw new LorbeRelCoreException(Translations.CouldNotDownloadConfigFile, ex);
        }
    }
}
