using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.UI.Localization;
using BrareVan.UI.Localization.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Contracts.Tests;

public class ConnectionErrorMessageTests
{
    [Test]
    public void ServerErrors_ShowTheTranslatedMessageWithTheirNumber_OtherKindsKeepTheirText()
    {
        TranslationManagerProvider.GetSingletonManager().AddReader(new Reader());

        Assert.That(new ConnectionErrorMessage("error 42 at 7", VpnErrorType.ServerError).UserMessage, Is.EqualTo("Server error 42"));
        Assert.That(new ConnectionErrorMessage("no digits", VpnErrorType.Timeout).UserMessage, Is.EqualTo("no digits"));
    }

    [Test]
    public void ServerErrors_WithANumberTooLargeForAnInt_KeepTheirText()
    {
        TranslationManagerProvider.GetSingletonManager().AddReader(new Reader());

        Assert.That(new ConnectionErrorMessage("error 99999999999", VpnErrorType.ServerError).UserMessage, Is.EqualTo("error 99999999999"));
    }

    private sealed class Reader : ITranslationReader
    {
        public string? Translate(string key) => key == "VpnErrorServerMessage" ? "Server error {0}" : null;
    }
}
