using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using ThreatProtectionService.Core.Interfaces.Token;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Tests;

public class TpServiceClientTests
{
    [Test]
    public async Task FileProtectionApi_StartsTheServiceFeature_AndReadsStateAndHistory()
    {
        var api = TpServiceFixture.Ui.GetRequiredService<IFileProtectionApi>();

        Assert.That(await api.Start(false, "ui-token"), Is.True);
        Assert.That(await api.IsStarted(), Is.True);
        var (success, history) = await api.GetHistory(10, 0);
        Assert.That(success, Is.True);
        Assert.That(history, Is.Not.Null);
    }

    [Test]
    public async Task WebProtectionApi_StartsTheServiceFeature_AndReadsStateAndReferrers()
    {
        var api = TpServiceFixture.Ui.GetRequiredService<IWebProtectionApi>();

        Assert.That(await api.Start("ui-token"), Is.True);
        Assert.That(await api.IsStarted(), Is.EqualTo((true, true)));
        var (success, referrers) = await api.GetReferrers(DateTime.MinValue);
        Assert.That(success, Is.True);
        Assert.That(referrers, Is.Not.Null);
    }

    [Test]
    public async Task TokenIpcServer_AnswersTheServicesTokenRequest()
    {
        var token = await TpServiceFixture.Service.GetRequiredService<ITokenIpcClient>().GetAccessToken(CancellationToken.None);

        Assert.That(token, Is.EqualTo("ui-token"));
    }
}
