using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Leap.Pro
{
    public class PromoBannerViewModel : Screen
    {
        private readonly IOptionsMonitor<RemoteConfig> _remoteSettings;
        private readonly IBrowser _browser;

        public IAsyncRelayCommand NavigateCommand { get; }

        public PromoBannerViewModel(ICommandFactory commandFactory, IOptionsMonitor<RemoteConfig> remoteSettings, IBrowser browser)
        {
            // The command is created before the fields are assigned; this works because the
            // handler only reads them when the command runs.
            NavigateCommand = commandFactory.Create("NavigateCommand", OpenScamChecker);
            _remoteSettings = remoteSettings;
            _browser = browser;
        }

        private async Task OpenScamChecker(CancellationToken cancellationToken)
        {
            // CurrentValue is read on every execution, so a refreshed remote configuration takes
            // effect on the next click without recreating the banner. GetCurrent picks the variant
            // for the current language.
            var url = _remoteSettings.CurrentValue.ThreatProtectionScamCheckerUrl.GetCurrent();
            await _browser.Open(url);
        }
    }
}
