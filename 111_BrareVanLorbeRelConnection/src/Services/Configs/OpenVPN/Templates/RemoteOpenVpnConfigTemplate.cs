/*
 * Downloads a template's content from the URI that TemplateUriProvider returns for the flags.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Infrastructure.Errors;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates
{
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
                // Each download gets its own one-minute cancellation source, which is disposed
                // when Read returns.
                using var tokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(1));
                return await _downloader.GetFileContentAsync(Common.TemplateUriProvider.Value(_flags), tokenSource.Token);
            }
            catch (Exception x) when (CommonExceptionsHelper.IsApiCommunicationException(x))
            {
                throw new LorbeRelCoreException(Translations.CouldNotDownloadConfigFile, x);
            }
        }
    }
}
