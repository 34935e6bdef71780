namespace LorbeRel.Application.UIServices.Localization;

/// <summary>
/// Turns a site address into the one for the app's language.
/// </summary>
public interface ILocalizedUrlProvider
{
    string Localize(string url);
}
