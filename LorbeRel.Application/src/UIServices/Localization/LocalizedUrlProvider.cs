using System;
using System.Globalization;
using LorbeRel.Core.Interfaces.Payments;

namespace LorbeRel.Application.UIServices.Localization;

/// <summary>
/// Puts the UI language into the address's path ("https://site/x" becomes "https://site/de/x");
/// English addresses stay as they are. The order page the sign-up opens is localized the same way.
/// </summary>
public class LocalizedUrlProvider : ILocalizedUrlProvider, IOrderPageResolver
{
    public Task<Uri> GetUpdatedOrderPageUrl(Uri orderPageUrl) => Task.FromResult(new Uri(Localize(orderPageUrl.ToString())));

    public string Localize(string url)
    {
        var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        if (language == "en" || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
        {
            return url;
        }

        return new UriBuilder(uri) { Path = $"/{language}{uri.AbsolutePath}" }.Uri.ToString();
    }
}
