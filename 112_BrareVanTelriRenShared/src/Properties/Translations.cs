using System.Globalization;
using System.Resources;

namespace BrareVan.TelriRen.Shared.Properties;

/// <summary>
/// The installer's texts in Translations.resx (each entry's text is its key) and its culture siblings.
/// </summary>
public static class Translations
{
    public static ResourceManager ResourceManager { get; } = new("BrareVan.TelriRen.Shared.Properties.Translations", typeof(Translations).Assembly);

    public static CultureInfo Culture { get; set; }

    public static string CancellationPopupTitle => ResourceManager.GetString(nameof(CancellationPopupTitle), Culture);

    public static string CancellationPopupBody => ResourceManager.GetString(nameof(CancellationPopupBody), Culture);

    public static string CancellationPopupButton => ResourceManager.GetString(nameof(CancellationPopupButton), Culture);

    public static string CancellationPopupSecondaryButton => ResourceManager.GetString(nameof(CancellationPopupSecondaryButton), Culture);

    public static string Close => ResourceManager.GetString(nameof(Close), Culture);

    public static string InfoDialogFailedInstallationTitle => ResourceManager.GetString(nameof(InfoDialogFailedInstallationTitle), Culture);

    public static string InfoDialogFailedInstallationMessage => ResourceManager.GetString(nameof(InfoDialogFailedInstallationMessage), Culture);
}
